/*
 * Loads, shows and saves the building permits template setup component, which is kept in CompList
 * under "TemplateSetup". InitView records the Asset Management and CDR Billing licenses in state,
 * then resets or creates the component and loads it. It also stores in "SetupExists" whether a
 * setup was found. InitialLoad shapes the page controls from these flags and the loaded site
 * option. OnPropertyOptionSelect writes dropdown choices back to the component, and
 * OnPermitsSetupSave adds or updates it depending on "SetupExists".
 */
namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using System.Web.UI;
	using Welririx.CDR;

	/// <summary>
	/// The applet is used to maintain the system set up of building permits: the budget numbers,
	/// what the site of an application is chosen from and whether permits are confirmed automatically.
	/// </summary>
	/// <remarks>
	/// The component/business object maintained by this applet is a "Template System Setup"
	/// </remarks>
	public class PlanPermitsSystemSetupApplet : VisualApplet
	{
		private const string m_TemplateSetup = "TemplateSetup";
		private const string m_CDRBilling = "CDR Billing";
		private const string m_Asset = "Asset Management";

		/// <summary>
		/// Stored in applet state. The getter unboxes to bool, so InitView must set the value
		/// before it is read.
		/// </summary>
		protected bool HasCDRBilling
		{
			get
			{
				return (bool)this.GetStateValue("HasCDRBilling");
			}
			set
			{
				this.SaveStateValue("HasCDRBilling", value);
			}
		}

		protected bool HasAsset
		{
			get
			{
				return (bool)this.GetStateValue("HasAsset");
			}
			set
			{
				this.SaveStateValue("HasAsset", value);
			}
		}

		/// <summary>
		/// This applet method is called when the applet is first initialized.
		/// </summary>
		/// <returns>True if the method succeeded, otherwise False. </returns>
		public override Result InitView()
		{
			Result res = Result.Success;

			try
			{
				if (this.CurrentUser.HasPurchasedServerLicense(m_Asset))
				{
					HasAsset = true;
				}
				else
				{
					HasAsset = false;
				}

				HasCDRBilling = this.CurrentUser.HasPurchasedServerLicense(m_CDRBilling);

			    // An existing component is cleared and reused; otherwise a new one is created for
			    // the current user.
			    ITemplateSetup templSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);

				if (templSetup != null)
				{
					templSetup.Clear();
				}
				else
				{
					templSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);
				}

				if (templSetup != null)
				{
					templSetup.CDRProductFamily = CDRProductFamily.Building;
					// The family is set before the load. A no-data result sets "SetupExists" to
					// false, so saving later calls Add rather than Update.
					res = templSetup.LoadByKey();

					if (res.IsNoDataFound)
					{
						this.SaveStateValue("SetupExists", false);
					}
					else
					{
						SaveStateValue("SetupExists", true);
					}

					this.CompList.Add(templSetup, m_TemplateSetup);
				}

				if (res.IsSuccess)
					res = this.SetViewPage(this.PagePath + @"/PlanPermitsSystemSetup.aspx");
			}
			catch (System.Exception eX)
			{
				OpenErrorBox(eX);
			}
            return res;

		}

		/// <summary>
		/// Loads the data for the permits system setup page
		/// </summary>
		/// <returns>A Result object indicating success or failure.</returns>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			try
			{
				res = base.InitialLoad();

				if (res.IsSuccess)
				{
					// Initial load defaults on the permits system setup page
					res = this.InitialLoadBuildingPermitsSystemSetup();
				}
			}
			catch(Exception eX)
			{
				this.OpenErrorBox(eX);
			}

			return res;
		}

		private Result InitialLoadBuildingPermitsSystemSetup()
		{
			Result res = Result.Success;

			try
			{
				CheckBox permitAutoConfirm = this.FindControl<CheckBox>("ebAutoConfirm");
				
				if(permitAutoConfirm != null)
				{
					// Auto-confirm is hidden whenever the CDR Billing license is present.
					permitAutoConfirm.IsVisible = !HasCDRBilling;
				}

				CheckBox cbEnableAsset;

				// Without the Asset Management license, a page command removes the "Asset" item
				// from the site dropdown and cbEnableAsset is hidden.
				if(!HasAsset)
				{
					res += Page.AddCommand(new CmdRemoveDropDownSelection("dbPropertyOption", "Asset"));

					cbEnableAsset = this.FindControl<CheckBox>("cbEnableAsset");

					if(cbEnableAsset != null)
					{
						cbEnableAsset.Visible = false;
					}
				}
				
				ITemplateSetup templSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);

				DropDownBox dbPropertyOption = (DropDownBox)FindControl("dbPropertyOption");
				
				if(dbPropertyOption != null)
				{
					// Maps the stored site option to the dropdown default. Asset shows only with
					// the license and then disables cbEnableAsset. Any other value, including
					// Asset without the license, falls back to "Addresses".
					if(templSetup.PropertyOption == ApplicationSiteOption.Address)
					{
						dbPropertyOption.DefaultValue = "Addresses";
					}
					else if(templSetup.PropertyOption == ApplicationSiteOption.Parcel)
					{
						dbPropertyOption.DefaultValue = "Parcels";
					}
					else if(templSetup.PropertyOption == ApplicationSiteOption.Property)
					{
						dbPropertyOption.DefaultValue = "Properties";
					}
					else if(HasAsset && templSetup.PropertyOption == ApplicationSiteOption.Asset)
					{
						dbPropertyOption.DefaultValue = "Assets";

						res = EnableControl("cbEnableAsset", false);
					}
					else
					{
						dbPropertyOption.DefaultValue = "Addresses";
					}
				}
			}
			catch(Exception eX)
			{
				this.OpenErrorBox(eX);
			}

			return res;
		}

		/// <summary>
		/// set the default values
		/// </summary>
		/// <returns>Result.Success or Result.Failure</returns>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			try
			{
				res = base.SetDefaultValues();

				if (res.IsSuccess)
				{
					// Makes sure CompList holds a TemplateSetup component so that later lookups by
					// key find one.
					if (this.CompList.GetByID(m_TemplateSetup) == null)
					{
						ITemplateSetup templSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);

						if (templSetup != null)
						{
							this.CompList.Add(templSetup, m_TemplateSetup);
						}
					}
				}
			}
			catch (System.Exception eX)
			{
				this.OpenErrorBox(eX);
			}

			return res;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("SetupExists");	
			ClearStateValue("HasAsset");
		}

		#region Save/Done Method

		public Result OnPermitsSetupSave()
		{
			//Validates control for page if required
			Result res = Result.Success;

			res = this.ValidateChildApplets();

			// Saving needs a successful, non-warning child validation followed by valid page
			// controls. The view closes only when Add or Update succeeds.
			if (res.IsSuccess && res.Severity != ResultSeverity.Warning && this.ValidatePageControls())
			{
				ITemplateSetup templSetup = (Welririx.CDR.ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);
				
				if ((bool)(this.GetStateValue("SetupExists")))
				{
					res = templSetup.Update();
				}
				else
				{
					res = templSetup.Add();
				}
				
				if (res.IsSuccess)
				{
					this.CloseView();
				}
			}

			return res;
		}

		#endregion

		public Result OnPropertyOptionSelect()
		{
			Result res = Result.Success;
			bool enable = true;
			
			ITemplateSetup templSetup = (Welririx.CDR.ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);
		
			// The value of the control that raised the event picks the option; an unrecognised
			// value leaves the option unchanged.
			if(GetControlValue(VContext.SourceID).ToString() == "Addresses")
			{
				templSetup.PropertyOption = ApplicationSiteOption.Address;
			}
			else if(GetControlValue(VContext.SourceID).ToString() == "Parcels")
			{
				templSetup.PropertyOption = ApplicationSiteOption.Parcel;
			}
			else if(GetControlValue(VContext.SourceID).ToString() == "Properties")
			{
				templSetup.PropertyOption = ApplicationSiteOption.Property;
			}
			else if(GetControlValue(VContext.SourceID).ToString() == "Assets")
			{
				templSetup.PropertyOption = ApplicationSiteOption.Asset;
				// Assets checks cbEnableAsset and disables it; any other value re-enables it.
				enable = false;

				res = SetControlValue("cbEnableAsset", true);
			}
			
			if(res.IsSuccess)
			{
				res = EnableControl("cbEnableAsset", enable);
			}
			
			return res;
		}
	}
}
