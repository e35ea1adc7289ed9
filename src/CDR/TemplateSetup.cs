namespace Welririx.CDR
{
	using Welririx.Core.Business;

	/// <summary>
	/// What the site of an application is chosen from.
	/// </summary>
	public enum ApplicationSiteOption
	{
		/// <summary>
		/// The members have implicit values 0 to 3 by position, so inserting one before Asset
		/// renumbers every member after it.
		/// </summary>
		Address,
		Parcel,
		Property,
		Asset
	}

	/// <summary>
	/// The system set-up of a CDR product family.
	/// </summary>
	public interface ITemplateSetup : IBusinessComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		string CashBudgetNo { get; set; }
		string OverpaymentBudgetNo { get; set; }
		string RevenueBudgetNo { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
		bool AutoConfirm { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.TemplateSetup component: one set-up for each product family.
	/// </summary>
	public class TemplateSetup : BusinessComponent, ITemplateSetup
	{
		/// <summary>The set-up is keyed by its product family.</summary>
		protected override string KeyField
		{
			// Keyed by the product family, so each family has at most one set-up and there is no
			// separate numeric key.
			get { return "CDRProductFamily"; }
		}

		/// <summary>The product family the set-up is for.</summary>
		public CDRProductFamily CDRProductFamily { get; set; }

		/// <summary>The budget number of cash received.</summary>
		public string CashBudgetNo { get; set; }

		/// <summary>The budget number of overpayments.</summary>
		public string OverpaymentBudgetNo { get; set; }

		/// <summary>The budget number of revenue.</summary>
		public string RevenueBudgetNo { get; set; }

		/// <summary>What the site of an application is chosen from.</summary>
		public ApplicationSiteOption PropertyOption { get; set; }

		/// <summary>Whether permits are confirmed without a separate step.</summary>
		public bool AutoConfirm { get; set; }
	}
}
