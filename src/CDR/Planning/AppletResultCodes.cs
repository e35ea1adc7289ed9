namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The result codes of the Planning set-up applets.
	/// </summary>
	public static class AppletResultCodes
	{
		/// <summary>
		/// The codes run 31001 to 31004. New ones go after 31004 so each stays distinct.
		/// </summary>
		public const int NULLComplist = 31001;
		public const int NULLMemoryReference = 31002;
		public const int NOTFOUNDTreeState = 31003;
		public const int FAILEDApplicationTypeCloning = 31004;
	}
}
