namespace Welririx.CDR { public enum CDRRespAccountHolder { None } }
