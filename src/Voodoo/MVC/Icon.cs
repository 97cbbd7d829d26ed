namespace Voodoo.MVC
{
    /// <summary>
    /// jQuery UI icon names with '_' for '-': seek_next is ui-icon-seek-next.
    /// </summary>
    public enum Icon
    {
        seek_first,
        seek_prev,
        seek_next,
        seek_end,
        search
    }
}
