using System.Data.Linq;
using System.Linq.Dynamic.Core;
using System.Linq;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Voodoo.Data
{


	public static class LinqExtensions
	{
		/// <summary>
		/// Applies the paging options to a query
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="query"></param>
		/// <param name="options"></param>
		/// <returns></returns>
		public static IQueryable<T> ApplyPagingOptions<T>(this IQueryable<T> query, PagingOptions options)
		{
			//Sort must be in format "column ASC" or "column DESC"

			if (!String.IsNullOrWhiteSpace(options.Sort))
				query = query.OrderBy(options.Sort);

			// Paging is applied after ordering, so the page is cut from sorted rows. For example,
			// StartRow 40 and PageSize 20 return rows 41 to 60.
			query = query.Skip(options.StartRow).Take(options.PageSize);
			return query;
		}

		/// <summary>
		/// Any body other than a member access, such as a method call, throws InvalidCastException.
		/// </summary>
		public static string GetName<T>(this T type, Expression<Func<T, object>> expr)
		{
			// A value type member comes wrapped in a Convert to object.
			var body = (MemberExpression)(expr.Body is UnaryExpression ? ((UnaryExpression)expr.Body).Operand : expr.Body);
			return body.Member.Name;
		}

		public static string GetMethod<T>(this T type, Expression<Func<T, Action>> expr)
		{
			// A method group comes as a Convert around a delegate-creating call that holds the MethodInfo as a constant.
			var call = expr.Body is UnaryExpression ? (MethodCallExpression)((UnaryExpression)expr.Body).Operand : null;
			// First throws if no MethodInfo constant is among the call's object and arguments.
			if (call != null)
				return new[] { call.Object }.Concat(call.Arguments).OfType<ConstantExpression>().Select(c => c.Value).OfType<System.Reflection.MethodInfo>().First().Name;
			// Without a Convert wrapper, the body must be a member access.
			var body = (MemberExpression)expr.Body;
			return body.Member.Name;
		}




		/// <summary>
		/// Swaps parameters by reference identity. Parameters missing from the map are kept as they
		/// are.
		/// </summary>
		public class ParameterRebinder : ExpressionVisitor
		{

			private readonly Dictionary<ParameterExpression, ParameterExpression> map;



			public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
			{

				// A null map means nothing is replaced.
				this.map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();

			}



			public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
			{

				return new ParameterRebinder(map).Visit(exp);

			}



			protected override Expression VisitParameter(ParameterExpression p)
			{

				ParameterExpression replacement;



				if (map.TryGetValue(p, out replacement))
				{

					p = replacement;

				}



				return base.VisitParameter(p);

			}

		}



		[System.Diagnostics.DebuggerStepThrough]
		public static Expression<T> Compose<T>(this Expression<T> first, Expression<T> second, Func<Expression, Expression, Expression> merge)

		{

			// Parameters are paired by position, each of the second lambda's parameters mapping to
			// the first's. Both lambdas share the delegate type T, so the counts match.
			Dictionary<ParameterExpression, ParameterExpression> map = first.Parameters

				.Select((f, i) => new { f, s = second.Parameters[i] })

				.ToDictionary(p => p.s, p => p.f);


			// replace parameters in the second lambda expression with the parameters in the first

			Expression secondBody = ParameterRebinder.ReplaceParameters(map, second.Body);



			// apply composition of lambda expression bodies to parameters from the first expression 

			return Expression.Lambda<T>(merge(first.Body, secondBody), first.Parameters);

		}



		[System.Diagnostics.DebuggerStepThrough]
		public static Expression<Func<T, bool>> AndAlso<T>(

			this Expression<Func<T, bool>> first,

			Expression<Func<T, bool>> second)

		{

			// A null first returns second unchanged, so a filter can be built starting from null.
			// A null second with a non-null first throws in Compose.
			if (first == null) 
				return second; 
			else
				return first.Compose(second, Expression.AndAlso);

		}





		[System.Diagnostics.DebuggerStepThrough]
		public static Expression<Func<T, bool>> OrElse<T>(

			this Expression<Func<T, bool>> first,

			Expression<Func<T, bool>> second)

		{
			// Same null rule as AndAlso.
			if (first == null)
				return second;
			else 
				return first.Compose(second, Expression.OrElse);

		}
    }
}
