/*
 * Carries the single group id picked in the group chooser to SetClntGroup subscribers.
 */
using System;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
	public class SetClntGroupEventArgs: EventArgs
	{
		private int groupId;

		public SetClntGroupEventArgs(int groupId)
		{
			this.groupId = groupId;
		}

		public int GroupId
		{
			get { return groupId; }
		}
	}
}
