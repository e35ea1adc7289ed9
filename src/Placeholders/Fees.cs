namespace Welririx.CDR.Planning { public interface IFeeType {} public enum ApplicationFeeType { None } }
