namespace Welririx.CDR.Planning { public interface IConstraintCollection {} public interface IConstraint {} public class CloningRule {} }
