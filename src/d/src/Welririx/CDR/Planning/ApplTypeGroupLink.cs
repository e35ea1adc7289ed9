namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A link of an application type to a filter group (the work group it is in).
	/// </summary>
	public interface IApplTypeGroupLink : IBusinessComponent
	{
		IApplicationType ApplicationType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplTypeGroupLink component.
	/// </summary>
	public class ApplTypeGroupLink : BusinessComponent, IApplTypeGroupLink
	{
		private IApplicationType m_ApplicationType;

		/// <summary>The key of the link.</summary>
		public int ApplTypeGroupLinkKey { get; set; }

		/// <summary>The application type linked.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
		}
	}

	/// <summary>
	/// The links of one application type (or of all) to filter groups.
	/// </summary>
	public interface IApplTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplTypeGroupLinkCollection component.
	/// </summary>
	public class ApplTypeGroupLinkCollection : BusinessComponentCollection<ApplTypeGroupLink>, IApplTypeGroupLinkCollection
	{
		/// <summary>The key of the application type whose links are loaded; 0: all.</summary>
		public int ApplicationType { get; set; }

		/// <summary>Loads the links of <see cref="ApplicationType"/>.</summary>
		public override Result Load()
		{
			return Load(ApplicationType == 0 ? null : "ApplicationType = " + ApplicationType, null);
		}
	}
}
