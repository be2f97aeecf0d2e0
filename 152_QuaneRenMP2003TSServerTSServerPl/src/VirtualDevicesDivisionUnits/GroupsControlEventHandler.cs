namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Делегат для события GroupsControl.GroupsSelected.
    /// </summary>
    internal delegate void GroupsControlEventHandler( object sender, GroupsControlEventArgs e );
}
