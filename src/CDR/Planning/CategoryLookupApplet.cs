/*
 * Runs a modal popup where the user browses application type categories as a tree and returns the
 * chosen category key. InitView opens CategoryLookup.aspx and InitialLoad resets the root node.
 * Each child load then runs from LoadChildNodes through the populate methods down to
 * AddAppCategoryNodes, which fills the tree's current action node. Child node ids are the category
 * key followed by "@AT", and the root is "Root", which maps to key 1; OnSelect reverses that
 * encoding. Tree changes are sent as commands through Page.AddCommand rather than by setting the
 * control directly.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class CategoryLookupApplet : ChildVisualApplet
	{
		// image for tree roots
		private const string m_AppCatImageFile = @"CDR/ApplicationTypeCategories.gif";
		// this is the root id used in the App tree
		private const string m_CATEGORYTYPES_ID = "Root";
		/// <summary>
		/// Same value as m_CATEGORYTYPES_ID. OnSelect compares against this constant and the
		/// loading path against the other, so both must stay equal.
		/// </summary>
		private const string m_Root_ID = "Root";
		/// <summary>
		/// Parent key loaded for the "Root" node, so the tree's top level is the categories whose
		/// parent category is 1.
		/// </summary>
		private const int m_RootKey = 1;
		private const string m_Category_Tree_ID = "trCategoryTree";

		public CategoryLookupApplet() : base()
		{	
		}		

		/// <summary>
		/// Struct used to store the result codes specific to this applet.
		/// </summary>
		public struct AppletResultCodes
		{
			/// <summary>
			/// Static fields rather than constants. NOTFOUNDTreeState marks a missing tree
			/// selection state, and NULLMemoryReference marks a collection that NewComponent did
			/// not return.
			/// </summary>
			public static long NOTFOUNDTreeState = 1;
			public static long NULLMemoryReference = 2;
		}

		#region Publics
		/// <summary>
		/// Overrides the property from the base class. This sets the page that this
		/// applet makes reference to when loading. 
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/CategoryLookup.aspx";
			}	
		}

		/// <summary>
		/// Called during the clean up of this applet.
		/// Nothing to do here for this applet.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}	

		public override Result InitView()
		{
			Result r = Result.Success;
			r += OpenModalWindow(PageUrl, 400, 536, "Category Popup");

			return r;
		}

		/// <summary>
		/// Calls the Base class (ChildVisualApplet) to load the "PageUrl", then
		/// resets the category tree.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result rslt = Result.Success;
            rslt = base.InitialLoad();
            if(rslt.IsSuccess) rslt += ResetTree();
            return rslt;
		}

		public Result ResetTree()
		{
			Result rslt = Result.Success;
			rslt = Page.AddCommand(new CmdResetNode(m_Category_Tree_ID, m_CATEGORYTYPES_ID) );
			return rslt;
		}
		#endregion

		#region Control Handlers

		/// <summary>
		/// Event Handler for on select  "Select" button. 
		/// </summary>
		/// <returns></returns>
		public Result OnSelect()
		{
			Result rslt = Result.Success;
		
			// When there is no tree state, the method returns Success without closing the popup or
			// showing a message.
			TreeSelectionState treeState = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
			if (treeState != null)
			{
				string strNodeId = treeState.ActionNodeId;
				if (strNodeId != NullDefault.StringDefault)
				{
					string strKey = NullDefault.StringDefault;
					
					// The key is the text before the last "@AT", so "17@AT" returns "17", while
					// the root returns "Root" unchanged.
					if ( strNodeId.Equals(m_Root_ID) )
					{
						strKey = strNodeId;
					}
					else
					{
						strKey = strNodeId.Substring(0, strNodeId.LastIndexOf("@AT")); 
					}
					rslt += CloseModalView(true, new object[] {strKey});
				}
				else
				{
					// An action node id equal to the null default means nothing is selected, so
					// the user is prompted and the popup stays open.
					rslt += OpenMessageBox("Select a Category from the tree.");
				}
			}
			return rslt;
		}

		#endregion

		public Result OnCloseChildWin()
		{
			Result myResult = Result.Success;
			myResult += this.CloseModalView(true);

			return myResult;
		}
		#region Event Handlers
		public Result LoadChildNodes()
		{
			Result rslt = Result.Success;

			// Exceptions here and in the populate chain are shown in an error box. The returned
			// result then holds whatever was accumulated before the failure.
			try
			{
				TreeSelectionState treeState = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
				if (treeState != null)
				{
					string strNodeId = treeState.ActionNodeId;
					rslt = PopulateChildNodes(strNodeId);
				}
				else
				{
					rslt += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Warning, "Failed to get TreeState in LoadChildNodes().");
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}

			return rslt;
		}

		private Result PopulateChildNodes(string strNodeId)
		{
			Result rslt = Result.Success;

			try
			{
				// Only the root and ids ending in "@AT" have children to load. Any other id adds
				// nothing and returns Success.
				if (strNodeId == m_CATEGORYTYPES_ID || strNodeId.EndsWith("@AT") )
				{
					rslt += GetApplicationTypesChildNodes(strNodeId);
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		public Result GetApplicationTypesChildNodes(string NodeId)
		{
			Result rslt = Result.Success;
			try
			{
				TreeSelectionState treeState = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
				if (treeState != null)
				{
					string strNodeId = treeState.ActionNodeId;
					rslt += PopulateApplicationTypesChildNodes(strNodeId);
				}
				else
				{
					rslt += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Warning, "Failed to get TreeState in GetApplicationTypes().");
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}
	
		private Result PopulateApplicationTypesChildNodes(string nodeID) 
		{
			Result rslt = Result.Success;
			try
			{
				Page.AddCommand(new CmdResetNode(m_Category_Tree_ID, nodeID) );
				int key; 
				// Maps the node id to a parent category key: "Root" gives 1 and "42@AT" gives 42.
				// A non-numeric prefix makes int.Parse throw, which the catch turns into an error
				// box.
				if ( nodeID == m_CATEGORYTYPES_ID ) 
				{
					key = m_RootKey; 
				} 
				else 
				{
					key = int.Parse(nodeID.Substring(0, nodeID.LastIndexOf("@AT"))); 
				}

				return PopulateApplicationCategory(key, nodeID);
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}
	
		private Result PopulateApplicationCategory(int key, string nodeID) 
		{
			Result rslt = Result.Success;

			try
			{
				rslt += AddAppCategoryNodes(key, nodeID);
				return rslt;
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
				return rslt;
			}
		}

		/// <summary>
		/// For each child of key, queues one add-node command under nodeID, then loads the
		/// collection again to test whether that child has children. So n children cost n + 1
		/// loads. A NoDataFound result adds no nodes.
		/// </summary>
		private Result AddAppCategoryNodes(int key, string nodeID)
		{
			Result rslt = Result.Success;
			try 
			{
				IApplicationTypeCategoryCollection categories = (IApplicationTypeCategoryCollection) NewComponent("Welririx.CDR.Planning.ApplicationTypeCategoryCollection", CurrentUser);
                if (categories != null)
                {
                    categories.ParentCategory = key;
                    rslt += categories.Load();
                    if (rslt.IsSuccess && rslt != Result.NoDataFound)
                    {
                        foreach (IApplicationTypeCategory category in categories)
                        {
                            // Stops at the first failed add or child check; nodes already queued
                            // remain.
                            if (!rslt.IsSuccess) break;

                            int categoryKey = category.ApplicationTypeCategoryKey;
                            string strName = category.CategoryName;
                            // Category 42 becomes node id "42@AT", the form that OnSelect and
                            // PopulateApplicationTypesChildNodes parse back.
                            string nodeId = categoryKey.ToString() + "@AT";

                            TreeNodeWeb node = new TreeNodeWeb(nodeId, strName) { IconUrl = "folder" };

                            // add the directory to the tree
                            rslt += Page.AddCommand(new CmdAddTreeNode(m_Category_Tree_ID, nodeID, node));

                            bool bChildNodes = false;
                            rslt += CategoryHasChildNodes(categoryKey, out bChildNodes);
                            // Marks a childless category as having no more nodes, but only when
                            // the child check succeeded.
                            if (rslt.IsSuccess && !bChildNodes)
                                Page.AddCommand(new CmdNoMoreTreeNodes(m_Category_Tree_ID, nodeId));
                        }

                    }
                }
                else
                {
                    rslt += new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Warning, "Failed to create ApplicationTypeCategoryCollection component in AddAppCategoryNodes().");
                }
				return rslt;
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
				return rslt;
			}
		}

		/// <summary>
		/// Loads the children of nodeKey only to test for them. bHasChildren starts false and
		/// becomes true only when the load succeeds and is not NoDataFound, so a failed load or a
		/// missing component reports no children.
		/// </summary>
		private Result CategoryHasChildNodes(int nodeKey, out bool bHasChildren)
		{
			Result rslt = Result.Success;
			bHasChildren = false;
			IApplicationTypeCategoryCollection categories = (IApplicationTypeCategoryCollection) NewComponent("Welririx.CDR.Planning.ApplicationTypeCategoryCollection", CurrentUser);
			if (categories != null)
			{
				categories.ParentCategory = nodeKey;
				rslt = categories.Load();
				if (rslt.IsSuccess && rslt != Result.NoDataFound)
				{
					bHasChildren = true;
				}
			}
			else
			{
				rslt += new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Warning, "Failed to create ApplicationTypeCategoryCollection component in CategoryHasChildNodes().");
			}
			return rslt;
		}
		#endregion
	}
}
