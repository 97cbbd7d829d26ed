namespace Voodoo.MVC
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Web;
    using System.Web.Mvc;

    /// <summary>
    /// A control rendered in a view for a member of its model. This one renders a text input;
    /// subclasses such as MVCButton override Render.
    /// </summary>
    public class MVCControl<T> : IHtmlString
    {
        protected HtmlHelper<T> helper;
        protected Expression<Func<T, object>> expression;

        public List<INameValuePair> Attributes { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsReadOnly { get; set; }
        public TagBuilder TagBuilder { get; set; }

        public MVCControl(HtmlHelper<T> helper)
        {
            this.helper = helper;
            Attributes = new List<INameValuePair>();
        }

        public MVCControl(HtmlHelper<T> helper, Expression<Func<T, object>> expression) : this(helper)
        {
            this.expression = expression;
        }

        protected virtual string Render()
        {
            // A value type member comes wrapped in a Convert to object; the name is its member path,
            // such as Address.City.
            var body = expression.Body.NodeType == ExpressionType.Convert ? ((UnaryExpression)expression.Body).Operand : expression.Body;
            var name = ExpressionHelper.GetExpressionText(Expression.Lambda(body, expression.Parameters));
            var model = helper.ViewData.Model;
            TagBuilder = new TagBuilder("input");
            TagBuilder.MergeAttribute("type", "text");
            TagBuilder.MergeAttribute("name", name);
            TagBuilder.GenerateId(name);
            TagBuilder.MergeAttribute("value", model == null ? string.Empty : expression.Compile()(model).ToSafeString());
            ProcessAttributes();
            return TagBuilder.ToString(TagRenderMode.SelfClosing);
        }

        /// <summary>
        /// Copies Attributes onto TagBuilder: classes are added, other attributes keep what the tag
        /// already has.
        /// </summary>
        public void ProcessAttributes()
        {
            foreach (var attribute in Attributes)
            {
                if (attribute.Name == "class")
                    TagBuilder.AddCssClass(attribute.Value);
                else
                    TagBuilder.MergeAttribute(attribute.Name, attribute.Value);
            }
            if (IsReadOnly)
                TagBuilder.MergeAttribute("readonly", "readonly");
            if (IsDisabled)
                TagBuilder.MergeAttribute("disabled", "disabled");
        }

        public string ToHtmlString()
        {
            return Render();
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
