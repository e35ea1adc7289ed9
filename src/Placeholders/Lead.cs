namespace Welririx.CDR.Planning { public interface IProcessStateFeeStatusCheck {} public interface IProcessStateConditionStatusCheck {} }
