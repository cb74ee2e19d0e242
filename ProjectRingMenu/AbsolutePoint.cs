namespace ProjectRingMenu
{
    /// <summary>
    /// Numbering starts at 1, so default(AbsolutePoint) is 0 and matches no named member.
    /// </summary>
    enum AbsolutePoint
    {
        Top = 1,
        Bottom,
        Left,
        Right
    }
}
