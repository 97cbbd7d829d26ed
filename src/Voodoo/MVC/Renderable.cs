namespace Voodoo.MVC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base of the rendered grid parts: an id, a name and the attributes of the rendered tag.
    /// </summary>
    public class Renderable
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<NameValuePair> Attributes { get; set; }

        public Renderable()
        {
            Attributes = new List<NameValuePair>();
        }

        /// <summary>
        /// Renders the pairs as name="value" separated by spaces. Values go in double quotes, since
        /// scripts in them use single quotes.
        /// </summary>
        public string GetHtmlAttributes(List<NameValuePair> attributes)
        {
            return string.Join(" ", attributes.Select(e => string.Format("{0}=\"{1}\"", e.Name, e.Value)));
        }
    }
}
