namespace Vodoo
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    using Voodoo;
    /// <summary>
    /// App is the static facade to your application.   This is an alternative to writing asp.net code behind.
    /// It allows a developer to call a method via an object.Method(params) to call a method on any controller
    /// or object instance accessible on your application.
    /// </summary>
    public class App
    {
        private static IContainer container;
        public static IContainer Container
        {
            // Container must be set at startup; every call below resolves its repository through
            // it.
            get { return container; }
            set { container = value; }
        }

        #region Entity/Model Repository Operations
        /// <summary>
        /// Invokes the repository for a given entity, and then returns a page list.
        /// </summary>
        /// <typeparam name="T">Object type to query</typeparam>
        /// <param name="predicate">Predicate Expression</param>
        /// <param name="options">Paging Options (specifies total record, page size, if paging is needed, their should probably be a sort order)</param>
        /// <param name="loadOptions">Include options to tell your repository to eager load the nested entities</param>
        /// <returns>PagedList<typeparamref name="T"/></returns>
        public static PagedList<T> Get<T>(Expression<Func<T, bool>> predicate, PagingOptions options, params Expression<Func<T, object>>[] loadOptions) where T : class, new()
        {
            // A new repository is resolved per call, so no query state carries between calls.
            return Container.ResolveRepository<T>().Get(predicate, options, loadOptions);
        }

        /// <summary>
        /// Invokes the repository for a given element entity, and then returns the first element.
        /// </summary>
        /// <typeparam name="T">Object type to query</typeparam>
        /// <param name="predicate">Predicate Expression</param>
        /// <param name="loadOptions">Include options to tell your repository to eager load the nested entities</param>
        /// <returns>The first matching element</returns>
        public static T First<T>(Expression<Func<T, bool>> predicate, params Expression<Func<T, object>>[] loadOptions) where T : class, new()
        {
            return Container.ResolveRepository<T>().First(predicate, loadOptions);
        }
        /// <summary>
        /// Invokes the repository for a given element entity, and returns the count for the number of unique elements
        /// </summary>
        /// <typeparam name="T">Object Type to get</typeparam>
        /// <param name="predicate">Predicate</param>
        /// <returns>Total count of elements within the database</returns>
        public static long Count<T>(Expression<Func<T, bool>> predicate = null) where T : class, new()
        {
            // A null predicate counts every row of the entity.
            return Container.ResolveRepository<T>().Count(predicate);
        }
        #endregion
    }
}
