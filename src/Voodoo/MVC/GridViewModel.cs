namespace Voodoo.MVC
{
    /// <summary>
    /// What a grid's columns read: the paging state and the percent width of a column without
    /// one.
    /// </summary>
    public class GridViewModel<T>
    {
        public PagingOptions PagingOptions { get; set; }
        public int DefaultWidth { get; set; }
    }
}
