using System;

namespace ProjectRingMenu
{
    public enum CheckState
    {
        Checked = 1,
        Indeterminate,
        UnChecked
    }

    public enum DescriptionActionType
    {
        Close = 1,
        Run,
        None
    }

    /// <summary>
    /// Values are distinct powers of two so they can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum IconLodingType
    {
        Image = 1,
        Xaml = 2,
        ImageFromResources = 4,
        XamlFromResouces = 8,
    }

    /// <summary>
    /// Like the other enums here, numbering starts at 1, so zero means unset.
    /// </summary>
    public enum ShowingType
    {
        Animation = 1,
        FadeIn,
        None
    }

    public enum SizeType
    {
        Auto = 1,
        Large,
        Medium,
        Small,
    }
}
