using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
    public class PlanStatusCodePopupApplet : SearchApplet
    {
        /// <summary>
        /// returns a key for a session storage of the application type key
        /// </summary>
        protected string SessionApplTypeKey
        {
            // Prefixing with the instance id gives each open instance of the applet its own
            // session entry.
            get { return VContext.InstanceId + "_APPLTYPEKEY"; }
        }


        /// <summary>
        /// this needs to be generic constructor! the execution engine created
        /// this class based on the generic constructor
        /// </summary>
        public PlanStatusCodePopupApplet() : base()
        { }


        public override Result InitView()
        {
            //this overload includes the page load set up for generic (non-lazy-loaded) application type
            return base.InitView(true, PagePath + "/PlanStatusCodePopup.ascx");
        }

        /// <summary>
        /// Registers the component that holds the process states of the plan application type
        /// and initializes the popup page
        /// </summary>
        /// <param name="modal">modal frame?</param>
        /// <returns></returns>
        public Result InitView(bool modal)
        {

            // Registered under "PlanTypeProcessStates" so InitialLoad can find it by that id; when
            // no component is returned, nothing is registered and InitialLoad loads no process
            // states.
            IApplicationProcessState compProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationProcessState", null, CurrentUser);
            if (compProcessState != null)
                CompList.Add(compProcessState, "PlanTypeProcessStates");

            //this overload includes the page load set up for generic (non-lazy-loaded) application type
            return base.InitView(modal, true, PagePath + "/PlanStatusCodePopup.ascx", new DBOperativeCollection());

        }
        /// <summary>
        /// Remembers the PlanTypeKey in state storage (for later retrieval)
        /// and sets State Controls
        /// </summary>
        /// <param name="modal">modal frame?</param>
        /// <param name="nPlanApplTypeKey">The plan_appl_type_key of the plan that will be used to populate the status codes</param>
        /// <returns>Result</returns>
        public Result InitView(bool modal, int nPlanApplTypeKey)
        {
            // The plan type key saved here is read again in InitialLoad and PerformSearch.
            Result r = this.InitView(modal); //call the method above to create the list of Plan process states
            this.SaveStateValue("PlanTypeKey", nPlanApplTypeKey);
            return r;
        }

        /// <summary>
        /// implements the code behind the initial load event on the applet, when it is shown
        /// </summary>
        /// <returns>
        /// Result
        /// </returns>
        protected override Result InitialLoad()
        {
            Result r = Result.Success; ;
            r += base.InitialLoad();
            if (r.IsSuccess)
            {
                r = Result.Success;
                int nPlanTypeKey = Converter.CastToInt(this.GetStateValue("PlanTypeKey"));
                IApplicationProcessState compProcessState = (IApplicationProcessState)CompList.GetByID("PlanTypeProcessStates");
                if (compProcessState != null)
                {
                    // The key has to be set before LoadByKey, so that the states of the saved plan
                    // type are the ones loaded.
                    compProcessState.ApplicationType.ApplicationTypeKey = nPlanTypeKey;
                    compProcessState.LoadByKey();
                }
            }
            return r;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result r = Result.Success;
            int nPlanTypeKey = Converter.CastToInt(this.GetStateValue("PlanTypeKey"));
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else
            {
                // The first criterion is taken as the status code. It is swapped for a starts-like
                // match, so a partial entry such as "AP" also finds codes that begin with it, like
                // "APR".
                if (wheres.Count > 0)
                {
                    string statusCode = (string)wheres[0].Value;
                    //Replace the status code criterion with a starts-like search
                    wheres.RemoveAt(0);
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning", "StatusCodeLink.StatusCode.Code", ComparisonOperator.StrStartsLike, statusCode));
                }
                
            }
            if (wheres != null)
            {
                // Only status codes linked to the plan type saved by InitView(bool, int) are
                // returned.
                wheres.Add(new IDOperativeByCommonID("CDR.Planning", "StatusCodeLink.PlanTypeKey", ComparisonOperator.Equal, nPlanTypeKey));
                string strName = GetDecoratedName("cbEffectiveOnly");
                // When the check box cannot be found, the effective-date filter is still applied.
                if ((strName == null) || (bool)GetControlValue(strName))
                {
                    // if the check box is turned on
                    string SearchTemplateID = "CDR.Planning";    //the common id of the search template
                    string SearchComponent = "StatusCodeLink";  //the component used to build the result

                    // Each date's null test and its comparison with today go into a nested
                    // collection of their own, which keeps them grouped apart from the other
                    // criteria.
                    DBOperativeCollection where_eff = new DBOperativeCollection();
                    where_eff.Add(new IDOperativeByCommonID(SearchTemplateID, SearchComponent + ".StatusCode.EffectiveDate", ComparisonOperator.Null, "null"));
                    where_eff.Add(new IDOperativeByCommonID(SearchTemplateID, SearchComponent + ".StatusCode.EffectiveDate",
                        ComparisonOperator.LEQ, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(where_eff, Concatinator.And, Concatinator.None));

                    DBOperativeCollection where_expire = new DBOperativeCollection();
                    where_expire.Add(new IDOperativeByCommonID(SearchTemplateID, SearchComponent + ".StatusCode.ExpireDate", ComparisonOperator.Null, "null"));
                    where_expire.Add(new IDOperativeByCommonID(SearchTemplateID, SearchComponent + ".StatusCode.ExpireDate",
                        ComparisonOperator.GEQ, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(where_expire, Concatinator.And, Concatinator.None));
                }
                // perform the search
                r = base.PerformSearch(wheres, substitute);
            }
            return r;
        }


        protected override void CleanUpStateSettings()
        {
            // Clearing the key here keeps the plan type from outliving the applet's state.
            this.ClearStateValue("PlanTypeKey");
            base.CleanUpStateSettings();
        }
    }
}
