/*
 * Carries the product group that PackSelectionForm passes to GroupsSelected handlers when the user
 * picks a group.
 */
using System;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Выбранная товарная группа.
    /// </summary>
    internal class GroupsControlEventArgs : EventArgs
    {
        private Group group;

        public GroupsControlEventArgs(Group group)
        {
            this.group = group;
        }

        public Group Group
        {
            get { return group; }
        }
    }
}
