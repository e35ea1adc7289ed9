namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// A type of planning application.
	/// </summary>
	public interface IApplicationType : IBusinessComponent
	{
		int ApplicationTypeKey { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationType component.
	/// </summary>
	public class ApplicationType : BusinessComponent, IApplicationType
	{
		/// <summary>The key of the application type.</summary>
		public int ApplicationTypeKey { get; set; }
	}
}
