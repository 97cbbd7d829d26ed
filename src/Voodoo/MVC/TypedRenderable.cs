/*
 * A base for typed renderables that holds a value, a label and the lambda it came from. GetValue
 * evaluates that lambda against a target object. GetName and GetId walk the chain of member
 * accesses in an expression to build a dotted name or an underscore id. GetName also sets
 * DefaultLabel, and sometimes SortExpression, so the label and the sort key depend on it having
 * been called.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web.Mvc;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace Voodoo.MVC
{
	[DataContract(IsReference = true)]
	public class TypedRenderable<T> : Renderable
	{
		/// <summary>
		/// The raw value; DisplayValue turns it into text.
		/// </summary>
		public object ActualValue { get; set; }
		public string SortExpression { get; set; }
		protected string DefaultLabel { get; set; }
		public string Label { get; set; }
		public bool HasLabel
		{
			get { return !String.IsNullOrEmpty(Label); }
		}
		public string LabelCellCss { get; set; }
		
		protected HtmlHelper Helper { get; set; }
		protected LambdaExpression Func { get; set; }
		protected T Source { get; set; }
		protected LambdaExpression PrefixKey { get; set; }
		protected LambdaExpression ParentPrefixKey { get; set; }
		protected string NameFormat { get; set; }
		public string ValueFormat { get; set; }

		public string DisplayValue
		{
			get
			{
				// Checks in this order: null gives an empty string, an enum gets a friendly
				// string, ValueFormat is applied as a composite format such as "{0:d}", and
				// anything else goes through ToSafeString.
				if (ActualValue == null) return String.Empty;
				else if (ActualValue.GetType().IsEnum) return ActualValue.ToString().ToFriendlyString();
				else if (!String.IsNullOrEmpty(this.ValueFormat)) return String.Format(this.ValueFormat, ActualValue);
				else return ActualValue.ToSafeString();
			}
		}

		protected string LabelSpan
		{
			get
			{
				if (!HasLabel) return String.Empty;
				else return String.Format("<label for='{0}'>{1}</label>", Id, Label);
			}
		}

		public TypedRenderable()
		{
			Attributes = new List<NameValuePair>();
		}

		/// <summary>
		/// Compiles the lambda again on every call and invokes it on target. A null target gives
		/// null.
		/// </summary>
		protected object GetValue(LambdaExpression expression, object target)
		{
			if (target == null) return null;

			var f = expression.Compile();
			object value = null;
			try
			{
				// Any exception while evaluating is swallowed, so a null reference partway along
				// the member chain just leaves value null.
				value = f.DynamicInvoke(target);
			}
			catch(Exception){}//oh well;

			// add support for null values coming back
			if(value == null)
			{
				try
				{ 
					// A value-type member reaches an object lambda wrapped in a Convert. In that
					// case the default of the underlying type is used: an int? member gives 0. If
					// the operand is not a member access, the inner catch leaves the value null.
					if (expression.Body is UnaryExpression)
					{
						var member = ((UnaryExpression)expression.Body).Operand as MemberExpression;
						var theType = member.Type;
						if (IsNullableType(theType))
						{
							var conv = new NullableConverter(theType);
							theType = conv.UnderlyingType;
						}
						value = Activator.CreateInstance(theType);
					}
				}
				catch{}
			}
			// check value for bogus values
			var s = new List<string>();
			// Any value whose text form matches one of these strings comes back as null. This
			// includes a default DateTime in a culture that prints it this way, so such a value
			// renders empty.
			s.AddRange(new string[]{"1/1/0001 12:00:00 AM", "1/1/0001", "12/31/1899 12:00:00 AM", "12/31/1899", "null"});
			if (s.Contains(value.ToSafeString())) value= null;
			return value;
		}

		bool IsNullableType(Type theType)
		{
			return theType.IsGenericType && theType.GetGenericTypeDefinition().Equals(typeof(Nullable<>));
		}

		/// <summary>
		/// Works like GetName but separates parts with "_" and writes indexes as "_n_". For m =&gt;
		/// m.Items[2].Name the parts collected are Name, _, _2_, Items; reversed and joined they
		/// give "Items_2__Name".
		/// </summary>
		protected virtual string GetId(Expression expression)
		{
			Expression _exp = expression;
			List<string> items = new List<string>();
			bool shouldExit = false;
			bool needsPeriod = false;
			while (!shouldExit)
			{
				switch (_exp.NodeType)
				{
					case ExpressionType.Convert:
						needsPeriod = false;
						_exp = ((UnaryExpression)_exp).Operand;
						break;

					case ExpressionType.ArrayIndex:
						var bexpr = (BinaryExpression)_exp;

						var right = bexpr.Right;
						// The index expression is compiled with no parameters, so it must not
						// depend on the lambda parameter. Its result must be an int.
						var eRight = Expression.Lambda(right).Compile();
						var iRight = (int)eRight.DynamicInvoke();

						if (needsPeriod) { items.Add("_"); }
						items.Add(string.Format("_{0}_", iRight));

						needsPeriod = false;
						_exp = bexpr.Left;
						break;

					case ExpressionType.Lambda:
						LambdaExpression l_expr = (LambdaExpression)_exp;
						needsPeriod = false;
						_exp = l_expr.Body;
						break;
					case ExpressionType.MemberAccess:
						MemberExpression m_expr = (MemberExpression)_exp;
						if (needsPeriod) { items.Add("_"); }
						items.Add(m_expr.Member.Name);
						if (m_expr.Expression == null)
						{
							shouldExit = true;
						}
						else
						{
							needsPeriod = true;
							_exp = m_expr.Expression;
						}
						break;
					default:
						shouldExit = true;
						break;
				}
			}
			items.Reverse();
			return String.Join(string.Empty, items.ToArray());
		}

		/// <summary>
		/// Walks from the outermost node inward, collecting member names and [index] parts, and
		/// stops at a static member, the parameter or any other node type. For m =&gt;
		/// m.Items[2].Name the result is "Items[2].Name". A null expression gives an empty string
		/// and leaves DefaultLabel unchanged.
		/// </summary>
		protected string GetName(Expression expression)
		{
			if (expression == null) return string.Empty;
			Expression _exp = expression;
			List<string> items = new List<string>();
			bool shouldExit = false;
			bool needsPeriod = false;
			while (!shouldExit)
			{
				switch (_exp.NodeType)
				{
					case ExpressionType.Convert:
						needsPeriod = false;
						_exp = ((UnaryExpression)_exp).Operand;
						break;

					case ExpressionType.ArrayIndex:
						var bexpr = (BinaryExpression)_exp;

						var right = bexpr.Right;
						var eRight = Expression.Lambda(right).Compile();
						var iRight = (int)eRight.DynamicInvoke();

						if (needsPeriod) { items.Add("."); }
						items.Add(string.Format("[{0}]", iRight));

						needsPeriod = false;
						_exp = bexpr.Left;
						break;

					case ExpressionType.Lambda:
						LambdaExpression l_expr = (LambdaExpression)_exp;
						needsPeriod = false;
						_exp = l_expr.Body;
						break;
					case ExpressionType.MemberAccess:
						MemberExpression m_expr = (MemberExpression)_exp;
						if (needsPeriod) { items.Add("."); }
						items.Add(m_expr.Member.Name);
						if (m_expr.Expression == null)
						{
							shouldExit = true;
						}
						else
						{
							needsPeriod = true;
							_exp = m_expr.Expression;
						}
						break;
					default:
						shouldExit = true;
						break;
				}
			}

			var x = string.Empty;
			if (items.Count > 0)
			{
				bool setSort = false;
				if (string.IsNullOrEmpty(this.SortExpression))
					setSort = true;

				// Before the list is reversed, its first item is the last member in the path (for
				// example Name), and that becomes the default label.
				DefaultLabel = items.First().ToSafeString().ToFriendlyString();
				items.Reverse();
				var index = items.IndexOf("Model");
				// SortExpression is set only when it is still empty and the path has a "Model"
				// segment: m => m.Model.Name gives "Model.Name".
				if (index > -1 && setSort)
				{
					SortExpression = String.Join(string.Empty, items);
				}
				x = String.Join(string.Empty, items.ToArray());
			}
			return x;
		}

		/// <summary>
		/// Unwraps the lambda and any conversions, then returns the first member it reaches as a
		/// PropertyInfo. It returns null for a field or for a body that is not a member access.
		/// </summary>
		protected PropertyInfo FindPropertyFromExpression(LambdaExpression lambdaExpression)
		{
			var body = lambdaExpression as Expression;
			var shouldExit = false;
			while (!shouldExit)
			{
				switch (body.NodeType)
				{
					case ExpressionType.Convert:
						body = ((UnaryExpression)body).Operand;
						break;
					case ExpressionType.Lambda:
						body = lambdaExpression.Body;
						break;
					case ExpressionType.MemberAccess:
						return ((MemberExpression)body).Member as PropertyInfo;
					default:
						shouldExit = true;
						break;
				}
			}
			return null;
		}
	}
}
