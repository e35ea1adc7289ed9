/*
 * Drives a modal popup that lists the calculation handlers attached to one event, from which the
 * user picks, codes, edits or deletes one. InitView opens the popup page at 600 by 286 and stores
 * the owner moniker, event name, selected ident and, in some overloads, access ids in applet
 * state. The handlers below read those keys back, so InitView must run first. Edits and new code
 * go to a child applet that calls RefreshGrid when it returns.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Data;
	using Welririx.Core;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;

	/// <summary>
	/// Summary description for PlanFeeSetupCalcIDPopupApplet.
	/// </summary>
	public class PlanFeeSetupCalcIDPopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		public PlanFeeSetupCalcIDPopupApplet()
		{
		}

		/// <summary>
		/// Built from the base PagePath; InitView opens this URL, and InitialLoad expects Page to
		/// be the PlanFeeSetupCalcIDPopup class behind it.
		/// </summary>
		protected override string PageUrl
		{
			get { return PagePath + "/PlanFeeSetupCalcIDPopup.aspx"; }
		}

		#region State Manipulation
		protected override  Result RetrieveStateSettings()
		{
			return base.RetrieveStateSettings();
		}
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Removes the six keys that the InitView overloads write, after the base cleanup, so a
		/// later popup starts without the old owner, event or access ids.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("owner");
			ClearStateValue("event");
			ClearStateValue("selIdent");
			ClearStateValue("AddAccess");
			ClearStateValue("UpdAccess");
			ClearStateValue("DelAccess");        
		}

		/// <summary>
		/// If base.SetDefaultValues throws, the error goes to OpenErrorBox and Success is still
		/// returned, because res is only replaced when the call completes.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			try
			{
				res = base.SetDefaultValues();

			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		/// <summary>
		/// Example: InitView(owner, evt) becomes InitView(false, owner, evt, -1, ""), so the title
		/// is "Formula Popup" and selIdent is -1; no access ids are saved.
		/// </summary>
		public Result InitView(string owner, string evtName)
		{
			return InitView(false, owner, evtName, -1, "");
		}

		public Result InitView(string owner, string evtName, string sPopupTitle)
		{
			return InitView(true, owner, evtName, -1, sPopupTitle);
		}

		/// <summary>
		/// Saves the access ids before opening the window, outside the try block, then uses the
		/// caller's title with selIdent -1.
		/// </summary>
		public Result InitView(string owner, string evtName, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess)
		{
			Result res = Result.Success;
			SaveStateValue("AddAccess", nAddAccess);
			SaveStateValue("UpdAccess", nUpdAccess);
			SaveStateValue("DelAccess", nDelAccess);

			res = InitView(true, owner, evtName, -1, sPopupTitle);
			return res;
		}


		/// <summary>
		/// The window is opened before the state is saved, and the saves run whatever Result
		/// OpenModalWindow returns; only an exception skips them and ends in OpenErrorBox.
		/// </summary>
		public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle)
		{
			Result res = Result.Success;
			try
			{
				if (bUseTitle)
				{
					res = OpenModalWindow(PageUrl, 600, 286, sPopupTitle);
				}
				else
				{
					res = OpenModalWindow(PageUrl, 600, 286, "Formula Popup");
				}

				// save the state values we need
				SaveStateValue("owner", owner);
				SaveStateValue("event", evtName);
				SaveStateValue("selIdent", selectedIdent);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		/// <summary>
		/// Same flow as the five-argument overload, but the access ids are saved inside the try
		/// after the window opens, so an exception skips them as well.
		/// </summary>
		public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess)
		{
			Result res = Result.Success;
			try
			{
				if (bUseTitle)
				{
					res = OpenModalWindow(PageUrl, 600, 286, sPopupTitle);
				}
				else
				{
					res = OpenModalWindow(PageUrl, 600, 286, "Formula Popup");
				}

				// save the state values we need
				SaveStateValue("owner", owner);
				SaveStateValue("event", evtName);
				SaveStateValue("selIdent", selectedIdent);
				SaveStateValue("AddAccess", nAddAccess);
				SaveStateValue("UpdAccess", nUpdAccess);
				SaveStateValue("DelAccess", nDelAccess);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		#endregion
		#region Event Handlers
		/// <summary>
		/// Loads the event named in state and binds one row per associated handler to the popup
		/// grid; if the event fails to load, the grid gets no data and the failed Result is
		/// returned. selIdent must hold a boxed int, or the cast throws.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			string strOwnerMoniker = (string)GetStateValue("owner");
			string strEvtName = (string)GetStateValue("event");
			int nSelIdent = (int)GetStateValue("selIdent");

			int nAddAccess  = Converter.CastToInt(GetStateValue("AddAccess"));
			int nUpdAccess  = Converter.CastToInt(GetStateValue("UpdAccess"));
			int nDelAccess  = Converter.CastToInt(GetStateValue("DelAccess"));

			PlanFeeSetupCalcIDPopup CalcIDPopup = Page as PlanFeeSetupCalcIDPopup;			
			DataTable calcEvents = new DataTable();
			calcEvents.Columns.Add("dispName");
			calcEvents.Columns.Add("intName");				

			// Create the welririx event object.
			IWelririxEvent opEvent = (IWelririxEvent) ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
			// The owner moniker supplies both the family name and the component name that identify
			// the event.
			opEvent.ProductFamilyName = Moniker.GetFamilyName(strOwnerMoniker);
			opEvent.BusinessObjectName = Moniker.GetCompName(strOwnerMoniker);
			opEvent.Name = strEvtName;
			res = opEvent.Load();
			if (res.IsSuccess)
			{
				opEvent.AssociatedEvents.Load();

				foreach (IEventHandler eventHandler in opEvent.AssociatedEvents)
				{
					DataRow handlerRow = calcEvents.NewRow();
					// HandlerKey becomes the grid key; OnDeleteCalculation parses that key back to
					// an int to reload the handler.
					handlerRow["intName"] = eventHandler.HandlerKey;
					handlerRow["dispName"] = eventHandler.HandlerDisplayName;				
					calcEvents.Rows.Add(handlerRow);
				}

				CalcIDPopup.SelectionGrid.AddData(calcEvents);
				CalcIDPopup.SelectionGrid.KeyColumn = "intName";
				CalcIDPopup.SelectionGrid.SortColumn = "dispName";
				CalcIDPopup.SelectionGrid.AddAccessID = nAddAccess;
				CalcIDPopup.SelectionGrid.EditAccessID = nUpdAccess;
				CalcIDPopup.SelectionGrid.DeleteAccessID = nDelAccess;
			}
  		
			return res;
		}

		/// <summary>
		/// Opens the code event child applet with owner, event, "component", an empty string and
		/// the method name; when it returns, RefreshGrid reloads the rows.
		/// </summary>
		public Result EditCalculation(string methodName)
		{
			Result	res		= Result.Success;

			string	owner	= (string)GetStateValue( "owner" );
			string	evtName	= (string)GetStateValue( "event" );

			GridState calcGrid = (GridState) GetControlValue("CalcGrid");

			res = CallChildApplet(	"Welririx.EventMaintenance.CodeEventApplet",
				new EventDelegate(this.RefreshGrid),
				new object[]{owner, evtName, "component", "", methodName}	);

			return res;
		 }

		public Result CodeNewCalculation()
		{
			Result	res		= Result.Success;
			
			string	owner	= (string)GetStateValue( "owner" );
			string	evtName	= (string)GetStateValue( "event" );
			
			res = CallChildApplet(	"Welririx.EventMaintenance.CodeEventApplet",
				new EventDelegate(this.RefreshGrid),
				new object[]{owner, evtName,  "component"}	);

			return res;
		}

		/// <summary>
		/// Closes the popup and hands the posted grid state, with its selection, back to the
		/// caller.
		/// </summary>
		public Result OnNavSelect()
		{
			GridState calcGrid = (GridState) GetControlValue("CalcGrid");
			return CloseModalView(calcGrid);
		}

		public Result OnDeleteCalculation()
		{
			string owner		= (string)GetStateValue( "owner" );
			string evtName		= (string)GetStateValue( "event" );

			GridState calcGrid = (GridState) GetControlValue("CalcGrid");

			// Only the first deleted key is used; for example, a key of "42" reloads handler 42.
			int selectedIdentifier = (int.Parse(calcGrid.DeletedKeys[0].ToString()));

			Welririx.Core.IEventHandler theIEventHandler = (IEventHandler) ServerApplication.NewComponent("Welririx.Core.EventHandler", null, CurrentUser);
			theIEventHandler.HandlerKey = selectedIdentifier;
			
			Welririx.Core.Result result = theIEventHandler.Load();
			
			if(result.IsSuccess)  
			{
				// Results are combined with +=, so any failure from BeginTransaction or Delete
				// ends in RollBackTransaction instead of CommitTransaction.
				result += theIEventHandler.BeginTransaction();
				try 
				{   
					result += theIEventHandler.Delete();
					if(result.IsSuccess)
					{
						theIEventHandler.CommitTransaction();
					}
					else
					{
						theIEventHandler.RollBackTransaction();
					}
				}
				catch (Exception ex)
				{
					theIEventHandler.RollBackTransaction();
					result += new Result(-1, ResultSeverity.Error, "Failed to delete the calculation", ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Rebuilds the same table as InitialLoad, but writes it into the posted grid state with
		/// AddData(..., false); key, sort and access settings are not set again, and an empty table
		/// is still passed if the event fails to load.
		/// </summary>
		public Result RefreshGrid(params object[] parms)
		{
			Result res = Result.Success;

			string strOwnerMoniker = (string)GetStateValue("owner");
			string strEvtName = (string)GetStateValue("event");
			int nSelIdent = (int)GetStateValue("selIdent");
			
			GridState calcGrid = (GridState) GetControlValue("CalcGrid");

			DataTable calcEvents = new DataTable();
			calcEvents.Columns.Add("dispName");
			calcEvents.Columns.Add("intName");

			// Create the welririx event object.
			IWelririxEvent opEvent = (IWelririxEvent) ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
			opEvent.ProductFamilyName = Moniker.GetFamilyName(strOwnerMoniker);
			opEvent.BusinessObjectName = Moniker.GetCompName(strOwnerMoniker);
			opEvent.Name = strEvtName;
			res = opEvent.Load();
			if (res.IsSuccess)
			{
				opEvent.AssociatedEvents.Load();

				foreach (IEventHandler eventHandler in opEvent.AssociatedEvents)
				{
					DataRow handlerRow = calcEvents.NewRow();
					handlerRow["intName"] = eventHandler.HandlerKey;
					handlerRow["dispName"] = eventHandler.HandlerDisplayName;				
					calcEvents.Rows.Add(handlerRow);
				}
			}

			calcGrid.AddData(calcEvents, false);

			return res;
		}


	}

	#endregion

}
