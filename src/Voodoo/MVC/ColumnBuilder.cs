/*
 * A list of grid columns with factory methods. Each one creates a Column, configures it, adds it
 * to the list and returns it, so the caller can chain more options. Command columns and link
 * columns turn encoding off so that their markup is output as HTML instead of escaped text.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Voodoo.MVC
{
    public class ColumnBuilder<T> : List<Column<T>> where T : class, new()
    {
        public ColumnBuilder()
        { }

        public ColumnBuilder(params Column<T>[] columns)
        { AddRange(columns); }

		/// <summary>
		/// The command text is fixed, but its action comes from commandAction, which GetValueCell
		/// calls for each row; the command targets the element with id containerId.
		/// </summary>
		public Column<T> ForContainer(string text, string containerId, Func<T, ActionResultToken> commandAction)
		{
			Column<T> col = new Column<T>();
		
			col.Command = new Command<T>().WithText(text).WithAjax(containerId);
			col.Command.WantsAjaxification = true;			
			col.CommandAction = commandAction;
			col.HasNoEncoding = true;
			Add(col);
			return col;
		}

		/// <summary>
		/// Like ForContainer, except the command asks for confirmation before running, with no
		/// container target.
		/// </summary>
		public Column<T> ForDelete(string text, Func<T, ActionResultToken> commandAction)
		{
			Column<T> col = new Column<T>();

			col.Command = new Command<T>().WithConfirmation("Are you sure?").WithText(text);
			col.Command.WantsAjaxification = true;
			col.CommandAction = commandAction;
			col.HasNoEncoding = true;
			Add(col);
			return col;
		}

		/// <summary>
		/// Renders the same anchor, built from url and text, in every row. It does the same thing
		/// as For(text, link).
		/// </summary>
		public Column<T> ForRedirect(string text, string url)
		{
			Column<T> col = new Column<T>();
			col.IsAdHoc = true;
			col.AdHocFormat = "<a href='{0}'>{1}</a>";
			col.AdHocArgs = new object[] { url, text };
			col.HasNoEncoding = true;
			Add(col);
			return col;
		}

        public Column<T> For(Expression<Func<T, object>> expression)
        {
			Column<T> col = new Column<T>(expression);
            Add(col);
            return col;
        }

        public Column<T> For(string text, string link)
        {
            Column<T> col = new Column<T>();
            col.IsAdHoc = true;
			col.AdHocFormat = "<a href='{0}'>{1}</a>";
            col.AdHocArgs = new object[] { link, text };
            col.HasNoEncoding = true;
            Add(col);
            return col;
        }

        /// <summary>
        /// The arguments are fixed when the column is created, so every row gets the same formatted
        /// text. With encoding off, that text is output as raw HTML.
        /// </summary>
        public Column<T> For(string adHocFormat, params object[] args)
        {
            Column<T> col = new Column<T>();
            col.IsAdHoc = true;
			col.AdHocFormat = adHocFormat;
            col.AdHocArgs = args;
            col.HasNoEncoding = true;
            Add(col);
            return col;
        }
    }
}
