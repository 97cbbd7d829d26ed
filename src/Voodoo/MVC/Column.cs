/*
 * A grid column bound to rows of type T. It is configured through chained With... calls and
 * rendered in three parts: GetHeaderAttributes gives the sort markup for the header, Build adds
 * the width style, and GetValueCell gives the span for one row. A row value moves from Func
 * through GetValue into ActualValue, then through DisplayValue formatting, optional HTML encoding
 * and truncation. GridViewModel must be assigned before GetHeaderAttributes or Build is called,
 * because both read from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System;
using System.Linq.Expressions;
using Vodoo.Utility; 

namespace Voodoo.MVC
{
	public class Column<T> : TypedRenderable<T> where T : class, new()
	{
		/// <summary>
		/// Build writes this as the CSS width exactly as given; when it is null, Build uses the
		/// grid's DefaultWidth as a percentage instead.
		/// </summary>
		public string Width { get; set; }
		/// <summary>
		/// The constructor sets this character limit to 20. A value of -1 (see WithNoMaxLength)
		/// turns truncation off.
		/// </summary>
		public int MaxLength { get; set; }
		public bool CanSort { get; set; }
		public bool HasNoMax { get; set; }
		public bool HasNoWrap { get; set; }
		public bool HasNoEncoding { get; set; }
		/// <summary>
		/// An ad hoc column ignores Func and renders string.Format(AdHocFormat, AdHocArgs). Because
		/// the arguments are fixed, every row shows the same text.
		/// </summary>
		public bool IsAdHoc { get; set; }
		public string AdHocFormat { get; set; }
		public object[] AdHocArgs { get; set; }
		public bool IsAjaxAction { get; set; }
		public string Text { get; set; }

		/// <summary>
		/// Checked for each row. When it returns false, the cell renders as an empty span.
		/// </summary>
		public Func<T, bool> Show { get; set; }
		public Command<T> Command { get; set; }
		/// <summary>
		/// Called for each row in GetValueCell to set Command.Action before the command is turned
		/// into text.
		/// </summary>
		public Func<T, ActionResultToken> CommandAction { get; set; }
		public bool IsCommand { get { return this.Command != null; } }
		public GridViewModel<T> GridViewModel { get; set; }
		
		public Column()
		{
			MaxLength = 20;
			
			HasNoMax = false;
			HasNoWrap = false;
			HasNoEncoding = false;
			IsAdHoc = false;
			AdHocFormat = string.Empty;
			AdHocArgs = new object[] { };
			CanSort = true;
		}


		/// <summary>
		/// Uses the explicit SortExpression if there is one, otherwise the name derived from Func.
		/// The name is Base64-encoded and used as the name, id and value of a Sort_ attribute. If
		/// it matches the grid's current sort, a decoration attribute marks the direction.
		/// </summary>
		public MvcHtmlString GetHeaderAttributes()
		{
			var sortExpression = string.Empty;
			if (this.CanSort)
			{
				// GetName also sets DefaultLabel, and may set SortExpression, as side effects.
				if(this.SortExpression != null) sortExpression = this.SortExpression;
				else if(this.Func != null) sortExpression = GetName(this.Func);
			}
			if (!string.IsNullOrEmpty(sortExpression))
			{
				string decoration = string.Empty;
				// Needs GridViewModel and its PagingOptions to be non-null.
				string currentSort = this.GridViewModel.PagingOptions.Sort.ToSafeString();

				sortExpression = TextEncoder.Base64Encode(sortExpression);
				sortExpression = sortExpression.Replace(" ", ":");
				// Example: current sort "Name Desc" becomes "Name" after " Desc" is removed. It
				// matches a column whose sort expression is "Name", so the header gets
				// decoration='down'; a current sort of plain "Name" gives 'up'.
				if (TextEncoder.Base64Encode(currentSort.Replace(" Desc", "")) == sortExpression)
				{
					if (currentSort.Contains(" Desc"))
						decoration = "decoration='down'";
					else decoration = "decoration='up'";
				}
				string attr = " name = 'Sort_{0}' id='Sort_{1}' value='Sort_{2}' {3} ";
				string @out = string.Format(attr, sortExpression, sortExpression, sortExpression, decoration);
				return MvcHtmlString.Create(@out);
			}
			else return MvcHtmlString.Create(string.Empty);
		}

		/// <summary>
		/// GetName derives the column's Name from the expression and, as a side effect, fills
		/// DefaultLabel.
		/// </summary>
		public Column(Expression<Func<T, object>> expression)
			: this()
		{
			Func = expression;
			Name = GetName(expression);
		}

		public Column<T> ShowIf(Func<T, bool> condition)
		{
			Show = condition;
			return this;
		}

		public Column<T> WithNoSort()
		{
			CanSort = false;
			return this;
		}

		public Column<T> WithWidth(string expression)
		{
			Width = expression;
			return this;
		}

		public Column<T> WithSortExpression(string expression)
		{
			SortExpression = expression;
			return this;
		}

		public Column<T> WithHeaderText(string HeaderText)
		{
			Label = HeaderText;
			return this;
		}

		public Column<T> WithFormat(string format)
		{
			ValueFormat = format;
			return this;
		}

        /// <summary>
        /// Adds a width style to Attributes and returns an empty string. Each call adds another
        /// style pair.
        /// </summary>
        public string Build()
        {
            if (this.Width == null)
                this.Attributes.Add(new NameValuePair("style", string.Format("width:{0}%", this.GridViewModel.DefaultWidth)));
            else
                this.Attributes.Add(new NameValuePair("style", string.Format("width:{0}", this.Width)));

            return string.Empty;
        }

        public bool HasHeader
        {
            get { return GetHeaderValue() != ""; }
        }

        /// <summary>
        /// Returns the header text of the column
        /// </summary>
        /// <returns>string</returns>
        public string GetHeaderValue()
        {
            // Ad hoc columns have no Func, so only an explicit Label can give them a header.
            if (this.IsAdHoc) return this.Label.ToSafeString();

            // Called only for its side effect of setting DefaultLabel; the returned name is
            // replaced right after.
            var value = GetName(this.Func);
            if (string.IsNullOrEmpty(this.Label)) value = this.DefaultLabel;
            else value = this.Label;
            return value.ToSafeString();
        }

        /// <summary>
        /// Stores the row in Source. A command column renders the command text. Any other column
        /// gets its value from Func or the ad hoc format, is blanked when Show rejects the row, and
        /// is otherwise encoded and truncated before being wrapped in a span.
        /// </summary>
        public HtmlString GetValueCell(T currentDataSource)
        {
            var attrs = new List<NameValuePair>();
			
			Source = currentDataSource;

            if (this.IsCommand)
            {
                if (this.CommandAction != null)
                {
                    this.Command.Action = this.CommandAction(currentDataSource);
                }
                this.ActualValue = this.Command.ToString();
            }
            else
            {
				if (!this.IsAdHoc)
				{
					this.ActualValue = GetValue(Func, currentDataSource);
				}
				else this.ActualValue = string.Format(AdHocFormat, AdHocArgs);

				if (this.Show != null && !Show(currentDataSource ))
				{
					this.ActualValue = string.Empty;
				}
				else
				{
					// The encoded text is written back into ActualValue, so from here on
					// DisplayValue returns the encoded form.
					if (!HasNoEncoding) this.ActualValue = HttpUtility.HtmlEncode(this.DisplayValue);
					// Truncation applies only when encoding is on. Example: with MaxLength 20, a
					// 25-character value becomes its first 20 characters plus " ...", and the full
					// text goes into a title attribute.
					if (this.MaxLength != -1 && this.DisplayValue.Length > this.MaxLength && !this.HasNoEncoding)
					{
						attrs.Add(new NameValuePair("title", this.DisplayValue));
						this.ActualValue = string.Format("{0} ...", this.DisplayValue.Substring(0, this.MaxLength));
					}
				}
            }
            var s = string.Format("<span {0} >{1}</span>", GetHtmlAttributes(attrs), this.DisplayValue);
            return MvcHtmlString.Create(s);
        }


        #region Chainable Options

        /// <summary>
        /// Adds attributes in addition to the class that will be rendered on the span
        /// tag for the cell
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Column<T> WithAttributes(string key, string value)
        {
            this.Attributes.Add(new NameValuePair(key, value));
            return this;
        }

        public Column<T> WithNoMaxLength()
        {
            this.MaxLength = -1;
            return this;
        }

		public Column<T> WithMaxLength(int max)
		{
			this.MaxLength = max;
			return this;
		}

        public Column<T> WithNoEncoding()
        {
            this.HasNoEncoding = true;
            return this;
        }

        public Column<T> WithNoWrap()
        {
            // Adds a separate style pair; it does not merge with the width style that Build adds.
            this.Attributes.Add(new NameValuePair("style", "white-space:nowrap"));
            return this;
        }

        #endregion        
	}    
}
