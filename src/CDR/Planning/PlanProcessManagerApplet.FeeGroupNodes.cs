using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public partial class PlanProcessManagerApplet
	{
		/// <summary>
		/// Lists the fee groups under the fee schedules node, each with the commands of its menu.
		/// </summary>
		/// <param name="strNodeId">the fee schedules node</param>
		private Result GetFeeGroupChildNodes(string strNodeId)
		{
			Result retValue = Result.Success;

			try
			{
				// Sent before the group nodes so this node is reset before the reloaded children
				// are added.
				this.Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));

				FeeGroupCollection feeGroups = (FeeGroupCollection) NewComponent("Welririx.CDR.Planning.FeeGroupCollection");
				retValue = feeGroups.Load();
				foreach (IFeeGroup group in feeGroups)
				{
					// A group with an empty description is labelled by its code alone; the code is
					// the node id either way.
					if (group.Description.Length > 0)
						AddFeeGroupTreeCommands(group.Code + " - " + group.Description, group.Code);
					else
						AddFeeGroupTreeCommands(group.Code, group.Code);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return retValue;
		}
	}
}
