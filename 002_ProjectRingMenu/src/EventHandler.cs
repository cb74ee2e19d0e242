namespace ProjectRingMenu
{
    /// <summary>
    /// Signature for handlers that receive AddedRingMEnuEventArgs when a ring menu is added.
    /// </summary>
    public delegate void AddeddRingMenuEventHandler(object sender, AddedRingMEnuEventArgs e);
}
