using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	//----------------------------------------------------------------
	/// <summary>
	/// Restricted to processes working on Planning Application workflows.
	/// </summary>
	public class PlanApplicationDetailsPopupApplet : ChildVisualApplet
	{
		private const string POPUPTITLE = "Application Detail Types";
		private const string m_DETAIL = "ApplicationDetailType";


		/// <summary>
		/// These IDs must match the markup. The applet finds the grid and sends button commands by
		/// these names.
		/// </summary>
		private const string DetailTypeGridID		= "DetailTypeGrid";
		private const string NavigationBarSelectButtonID = "NavBarSelectButton";
		//----------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public PlanApplicationDetailsPopupApplet()
		{
		}

		/// <summary>
		/// Defines the URL of the page for this applet.
		/// </summary>
		override protected string PageUrl
		{
			get
			{
				return base.PagePath + "/PlanApplicationDetailsPopup.aspx";
			}
		}

		/// <summary>
		/// CSR Task 1000703 - Added RestrictResults state property
		/// to check access for each result.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				// Missing state reads as false, and the null check avoids unboxing null.
				return (GetStateValue("RestrictResults") != null &&
					(bool)GetStateValue("RestrictResults"));
			}
			set
			{
				this.SaveStateValue("RestrictResults", value);
			}
		}

		/// <summary>
		/// CSR Task 1000682 - Added StatusCode state property
		/// to restrict Application Detail Types by existence
		/// of Status Code access.
		/// </summary>
		protected bool StatusCodeAccess
		{
			get
			{
				return (GetStateValue("StatusCodeAccess") != null &&
					(bool)GetStateValue("StatusCodeAccess"));
			}
			set
			{
				this.SaveStateValue("StatusCodeAccess", value);
			}
		}


		/// <summary>
		/// Tracks whether the modal window select button is disabled,
		/// to avoid repeatedly sending a client-side command to perform this.
		/// Defaults to false, if not found in its state.
		/// </summary>
		protected bool SelectBtnDisabled
		{
			get 
			{
				return (GetStateValue("SelectBtnDisabled") == null ? false :
					(bool)GetStateValue("SelectBtnDisabled")); 
			}
			set
			{
				SaveStateValue("SelectBtnDisabled", value);
			}
		}
		// --------------------------------------------------------------
		/// <summary>
		/// Sets the defaults for the applet. 
		/// </summary>
		override protected Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();
			//--------------------------------------------------
			// Get instance of business class
			// Store applet business class in the comp list for lookup later.
			if (res.IsSuccess)
			{
				// Registered under m_DETAIL so that InitView(key) and InitialLoad can fetch the
				// same business object by that ID.
				CompList.Add(NewComponent("Welririx.CDR.Planning.ApplicationDetailType"), m_DETAIL);
			}

			return res;
		}// end SetDefaultValues

		//----------------------------------------------------------------
		/// <summary>
		/// Clean up redundant state settings
		/// </summary>
		override protected void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("RestrictResults");
			this.ClearStateValue("StatusCodeAccess");
			// ApplStatusCode has no property. InitView(key, statusCode, restrictResults) writes it
			// and LoadDetailType reads it.
			this.ClearStateValue("ApplStatusCode");
			this.ClearStateValue("SelectBtnDisabled");
		}// end CleanUpStateSettings


		/// <summary>
		/// Called when the applet is initialized for this instance.
		/// </summary>
		/// <returns>A result to indicate whether this succeeded or not.</returns>
		public override Welririx.Core.Result InitView()
		{
			Result res = Result.Success;
			try
			{
				// No application type key is set here, so the filter in LoadDetailType uses
				// whatever key the business object already holds.
				res = base.OpenModalWindow(PageUrl,
					625,296,POPUPTITLE);
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}
			return res;
		}// end InitView

		/// <summary>
		/// Creates a new modal dialog window with an initial dropdownbox
		/// display.
		/// </summary>
		/// <returns>Result.</returns>
		public override Result InitView(object key)
		{
			Result  res = Result.Success;

			try
			{
				IApplicationDetailType detailType
					= (IApplicationDetailType) CompList.GetByID(m_DETAIL);
				if (detailType != null)
				{
					// key must be a boxed int. Otherwise the cast throws and the error box is
					// shown instead of the window.
					detailType.ApplicationType.ApplicationTypeKey = (int)key;
				}

				// Open the modal window
				res = base.OpenModalWindow(PageUrl,
					625, 296, POPUPTITLE);
			}
			catch (Exception exc)
			{
				base.OpenErrorBox(exc);
			}
			return res;
		}//end InitView
		
		/// <summary>
		/// Creates a new modal dialog window with an initial dropdownbox
		/// display. Used with StatusCode state check.
		/// </summary>
		/// <returns>Result.</returns>
		public Result InitView(object key, string statusCode, 
			bool restrictResults)
		{
			// Both values must be saved before the window opens, because LoadDetailType reads them
			// during InitialLoad.
			this.StatusCodeAccess = true;
			this.SaveStateValue("ApplStatusCode", statusCode);

			return this.InitView(key, restrictResults);
		}

		/// <summary>
		/// Creates a new modal dialog window with an initial dropdownbox
		/// display. Used with StatusCode state check.
		/// </summary>
		/// <returns>Result.</returns>
		public Result InitView(object key, bool restrictResults)
		{
			// Saved before delegating, because LoadDetailType runs from InitialLoad and reads this
			// flag.
			this.RestrictResults = restrictResults;
			return this.InitView(key);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// Called when initializing the applet.
		/// Loads the detail types into the grid and disables
		/// the Select button.
		/// </summary>
		/// <returns>Result</returns>
		//----------------------------------------------------------------
		override protected Result InitialLoad()
		{
			Result res = Result.Success;
			res += base.InitialLoad();
			IApplicationDetailType detailType = (IApplicationDetailType) CompList.GetByID(m_DETAIL);
			if (detailType != null)
			{
				// Select is disabled only after a successful load. If loading fails, the button is
				// left as it was.
				res += LoadDetailType(detailType);
			}

			/// CSR-1001582 - disable the Select button until the user
			/// makes a selection.
			if (res.IsSuccess)
			{
				// The button starts disabled, and OnRowSelected enables it once a row is picked.
				// SelectBtnDisabled mirrors the client-side state.
				this.SelectBtnDisabled = true;

				Command disableSelect = new CmdSetInternalButtonDisabled(
					NavigationBarSelectButtonID, true);

				res += base.Page.AddCommand(disableSelect);
			}

			return res;
		}// end InitialLoad
		//----------------------------------------------------------------
		/// <summary>
		/// Returns information contained in selected grid row.
		/// Namespace is sent as first argument and 
		///     class name as second.  
		///     Namespace and class are split into different strings before returning.
		/// </summary>
		/// <returns></returns>
		public Result OnSelect()
		{
			// Close arguments are [namespace, class, key]. With no selection the dialog still
			// closes, with empty names and key 1, which the wizard callbacks treat as no choice.
			object[] args = new object[3];
			args[0] = "";
			args[1] = "";
			args[2] = 1;
			// Get current grid
			GridState grid = (GridState) GetControlValue(DetailTypeGridID);

			if (grid.SelectedRows.Count > 0)
			{
				String className = grid.SelectedRows[0].Cells["ApplicationDetailType.ClassName"].Value.ToString();

				if (className.Length > 0)
				{
					// Splits at the last dot, e.g. "CDR.Planning.Detail" gives "CDR.Planning" and
					// "Detail".
					args[0] = className.Substring(0, className.LastIndexOf("."));  //namespace
					args[1] = className.Substring(className.LastIndexOf(".")+1);  //class
				}
				args[2] = grid.SelectedKey;
			}	
			return CloseModalView(args);
		}// end OnSelect

		/// <summary>
		/// Returns information contained in selected grid row.
		/// Namespace is sent as first argument and 
		///     class name as second.  
		///     Namespace and class are split into different strings before returning.
		/// </summary>
		/// <returns></returns>
		public Result OnGridSelect()
		{
			// Same arguments and split as OnSelect. Keep the two in step.
			object[] args = new object[3];
			args[0] = "";
			args[1] = "";
			args[2] = 1;

			// Get current grid
			GridState grid = (GridState)GetControlValue(DetailTypeGridID);

			if (grid.SelectedRows.Count > 0)
			{
				string className = grid.SelectedRows[0].Cells["ApplicationDetailType.ClassName"].Value.ToString();

				if (className.Length > 0)
				{
					args[0] = className.Substring(0, className.LastIndexOf("."));  //namespace
					args[1] = className.Substring(className.LastIndexOf(".")+1);  //class
				}
				args[2] = grid.SelectedKey;
			}	
			return base.CloseModalView(args);
		}//end OnGridSelect
		//----------------------------------------------------------------
		/// <summary>
		/// Loads the detail types into the grid.
		/// </summary>
		/// <param name="dtlType"></param>
		/// <returns></returns>
		private Result LoadDetailType(IApplicationDetailType dtlType)
		{
			Result res = Result.Success;
			SqlBuilder sql = new SqlBuilder(
				dtlType.UserInfo.UsersDefaultProvider);
		
			// Initialize and setup used to build the query
			// Build your query here
			sql.InitializeQuery();

			DBOperativeCollection operatives = 
				new DBOperativeCollection();

			// A key above 1 filters by application type. A key of 1 or less lists every detail
			// type that has a class name, whatever its application type.
			if (dtlType.ApplicationType.ApplicationTypeKey > 1)
			{
				// Show the detail types for the selected appl type.
				operatives.Add(new IDOperativeByCommonID("CDR.Planning", 
					"ApplicationDetailType.ApplicationType",
					ComparisonOperator.Equal,
					dtlType.ApplicationType.ApplicationTypeKey));
			}
			else
			{
				// Show the default detail types (no appl type)
				operatives.Add(new IDOperativeByCommonID("CDR.Planning", 
					"ApplicationDetailType.ClassName",
					ComparisonOperator.IsNotNull, "null"));
			}

			DBOperativeCollection orSet = 
				new DBOperativeCollection();
			// Effective date must be null or on or before now.
			orSet.Add(new IDOperativeByCommonID("CDR.Planning", 
						"ApplicationDetailType.EffectiveDate",
						ComparisonOperator.IsNull, "null"));
			orSet.Add(new IDOperativeByCommonID("CDR.Planning", 
						"ApplicationDetailType.EffectiveDate", 
						ComparisonOperator.LessThanOrEqual,
					ServerApplication.GetDateNow()));
							
			// Each OR set is nested and joined with AND: (type filter) AND (Effective null OR <=
			// now) AND (Expire null OR > today).
			operatives.Add(new IDOpNestCollection(orSet, 
				Concatinator.AND, Concatinator.None));

			DBOperativeCollection orSet2 = 
				new DBOperativeCollection();
			// Expire date must be null or strictly after today, so a type expiring today is
			// already hidden.
			orSet2.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationDetailType.ExpireDate",
				ComparisonOperator.IsNull, "null"));
			orSet2.Add(new IDOperativeByCommonID("CDR.Planning",
				"ApplicationDetailType.ExpireDate",
				ComparisonOperator.GreaterThan, 
				ServerApplication.GetDateToday()));
				
			operatives.Add(new IDOpNestCollection(orSet2, 
				Concatinator.AND, Concatinator.None));
			
			if (operatives.Count > 0)
				sql.SetAllWhereOperatives(operatives);

			// ----------------------------------------------------
			// set up the select and from clauses
			sql.AddTableToQuery("CDR.Planning", 
				m_DETAIL);
			sql.AddTableToQuery("CDR.Planning", 
				"ApplicationDetailType.ApplicationType");
			sql.AddTableToQuery("CDR.Planning", 
				"ApplicationDetailType.AddOnConditionFormula");
			sql.AddTableToQuery("CDR.Planning", 
				"ApplicationDetailType.AddOnProcessState");
			// The filtering loop reads the key and access item by their stored column names,
			// PLANAPPLDETAILTYPEKEY and ACCESSID. Both columns must stay selected.
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.ApplicationDetailTypeKey");
			sql.AddSelectColumn("CDR.Planning", "ApplicationDetailType.Description");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.AddOnConditionFormula.HandlerDisplayName");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.AddOnProcessState.Code");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.IsShownInStartApplication");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.DisplayOrder");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.ClassName");
			sql.AddSelectColumn("CDR.Planning", 
				"ApplicationDetailType.AccessItem");

			sql.AddOrderBy("CDR.Planning", 
				"ApplicationDetailType.Description");

			DataSetPager dsPager;
			res = sql.ExecuteSql(out dsPager);

			/// CSR Task 1000703 - During the initial load, previously
			/// we returned everything regardless of security, since the
			/// addOnConditionFormula would do the filtering.  Now there
			/// is no way to determine without enumerating the whole list,
			/// so we're going to filter the list here first for each
			/// result.
			if (res.IsSuccess && this.RestrictResults)
			{
				ArrayList removeIDs = new ArrayList();
				DataTablePager dtp = dsPager.Tables[0];
				int id; 
				int accessItem;

				foreach (DataRow row in dtp.Rows)
				{
					id = Converter.CastToInt(row["PLANAPPLDETAILTYPEKEY"]);
					accessItem = CurrentUser.GetProvider().GetInt(
						row["ACCESSID"]);

					// Access items 0 and 1 count as none, so those rows are always hidden when
					// results are restricted.
					if(accessItem != 0 &&
						accessItem != 1)
					{
						IList<string> path = null;
						bool hasAccess = false;

						Result accessRes = CurrentUser.GetAccessPath(
							accessItem, ref path);
						// If we can get the path, check if they have
						// add access to detail types.
						if (accessRes.IsSuccess)
						{
							// remove the last part of the path
							// (usually the one with length=1, or
							// row access) and replace that with
							// the Add access detail type.

							path.RemoveAt(path.Count - 1);
							// The last path element is replaced with "Add", so the check is for
							// add rights at the same level of the security tree.
							path.Add("Add");
							
							if (this.StatusCodeAccess)
							{
								// With status checks on but no status code saved, every row with
								// an access item is hidden.
								if (GetStateValue("ApplStatusCode") != null)
								{
									string status =
										GetStateValue("ApplStatusCode").ToString();
									
									/// CSR 90703 - Status codes are a little
									/// trickier... options can apply
									/// to multiple Application Types, but
									/// if a site admin grants access to a 
									/// status code, they probably don't want
									/// it to apply to every type.
									/// Therefore the final check here
									/// is a combination of the
									/// security path for Add Detail Type
									/// and for the dynamic status code.
									bool isAllowed =
										CurrentUser.HasAccess(path);
		
									// Both checks must pass. For status "OPEN" the second path is
									// CDR/Planning/Status Codes/Application
									// Detail/Add/Status/OPEN.
									isAllowed = isAllowed && 
										CurrentUser.HasAccess(new string[]{
											"CDR", "Planning",
											"Status Codes",
											"Application Detail", 
											"Add", "Status", status});

									hasAccess = isAllowed;
								}
								else
								{
									hasAccess = false;
								}
							}
							else
							{
								hasAccess = CurrentUser.HasAccess(
									path);
							}

							if (!hasAccess)
							{
								removeIDs.Add(id);
							}
						}
						else // Permissions are hosed... hide detail item.
						{
							removeIDs.Add(id);
						}
					}
					else // No AccessID, hide the row
					{
						removeIDs.Add(id);
					}
				}

				if (res.IsSuccess && removeIDs.Count > 0)
				{
					// Added to the same operatives list, so the second query keeps every earlier
					// filter.
					operatives.Add(
							new IDOperativeByCommonID("CDR.Planning",
							"ApplicationDetailType.ApplicationDetailTypeKey",
							ComparisonOperator.NotIn,
							removeIDs));
									
					sql.SetAllWhereOperatives(operatives);
									
					// Reuses the same tables, columns and ordering. Only the where clause changes.
					res = sql.ExecuteSql(out dsPager);
				}
			}

			if (res.IsSuccess)
			{
				GridState grdState = (GridState)GetControlValue(DetailTypeGridID);
				// If the grid has no state yet, the data goes straight to the control found by its
				// ID.
				if (dsPager.Tables.Count > 0)
				{
					DataTablePager dtp = dsPager.Tables[0];
					if (grdState != null)
					{
						grdState.AddData(dtp);
					}
					else if (grdState == null)
					{
						Grid grid = (Grid)FindControl(DetailTypeGridID);
						if (grid != null)
						{
							grid.AddData(dtp);
						}
					}
				}
			}
			return res;
		}// end LoadDetailType

		/// <summary>
		/// Sensitive to row selected events from the grid, and disables
		/// the OK button if there are no rows currently selected.
		/// This is related to CSR-1001582.
		/// </summary>
		/// <returns></returns>
		public Result OnRowSelected()
		{
			Result res = Result.Success;
			bool disableBtn = false;

			GridState grid = (GridState)this.GetControlValueContaining(
				PlanApplicationDetailsPopupApplet.DetailTypeGridID);

			if (grid != null)
			{
				// When the grid state is not found, disableBtn stays false and the button is
				// enabled.
				disableBtn = (grid.SelectedRows.Count > 0 ? false : true);
			}

			SelectBtnDisabled = disableBtn;

			Command disableSelect = new CmdSetInternalButtonDisabled(
				NavigationBarSelectButtonID, disableBtn);

			// The command is sent on every row event, whether or not SelectBtnDisabled changed.
			res += base.Page.AddCommand(disableSelect);

			return res;
		}// end OnRowSelected
	}
}
