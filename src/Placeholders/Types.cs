namespace Welririx.CDR.Planning { public interface IInspectionType {} public interface IReviewType {} }
