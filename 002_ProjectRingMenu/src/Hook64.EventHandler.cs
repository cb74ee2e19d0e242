namespace ProjectRingMenu
{
    /// <summary>
    /// Handlers receive each intercepted keyboard or mouse input event with its data.
    /// </summary>
    delegate void KeyboardHookedEventHandler(object sender, KeyboardHookedEventArgs e);
    delegate void MouseHookedEventHandler(object sender, MouseHookedEventArgs e);
}
