namespace Voodoo.MVC
{
    /// <summary>
    /// Where a button stands in a toolbar, which picks its rounded corners.
    /// </summary>
    public enum ButtonStyle
    {
        Text,
        ToolBarFirst,
        ToolBarMiddle,
        ToolBarLast
    }
}
