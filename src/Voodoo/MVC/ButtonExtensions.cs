/*
 * Builds MVCButton instances on a view's HtmlHelper and sets their options fluently. ButtonFor
 * creates a button with an icon, a tooltip and optional text. The With and As methods change one
 * option on that same instance and return it, so calls chain. WithCssClass and AsDisabled hand the
 * work to ControlExtensions and return the button still typed as MVCButton<T>.
 */
namespace Voodoo.MVC
{
    using System.Web.Mvc;

    /// <summary>
    /// Creates jQuery UI buttons in a view and chains their options.
    /// </summary>
    public static class ButtonExtensions
    {
        public static MVCButton<T> ButtonFor<T>(this HtmlHelper<T> helper, Icon icon, string toolTip)
        {
            return new MVCButton<T>(helper) { Icon = icon, ToolTip = toolTip };
        }

        public static MVCButton<T> ButtonFor<T>(this HtmlHelper<T> helper, string text, Icon icon, string toolTip)
        {
            return new MVCButton<T>(helper) { Text = text, Icon = icon, ToolTip = toolTip };
        }

        public static MVCButton<T> WithSubmitAction<T>(this MVCButton<T> button, SubmitAction submitAction)
        {
            button.SubmitAction = submitAction;
            return button;
        }

        public static MVCButton<T> WithCssClass<T>(this MVCButton<T> button, string value)
        {
            ControlExtensions.WithCssClass(button, value);
            return button;
        }

        public static MVCButton<T> AsDisabled<T>(this MVCButton<T> button)
        {
            ControlExtensions.AsDisabled(button);
            return button;
        }
    }
}
