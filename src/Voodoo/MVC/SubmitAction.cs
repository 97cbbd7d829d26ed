namespace Voodoo.MVC
{
    /// <summary>
    /// The actions a posted button name starts with. FormHelper tries them in this order, so
    /// Submit stays last.
    /// </summary>
    public enum SubmitAction
    {
        Page_First,
        Page_Prev,
        Page_Next,
        Page_Last,
        Sort,
        Details,
        DefaultSearch,
        Submit
    }
}
