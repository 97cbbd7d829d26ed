namespace Voodoo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using Voodoo;
    using System.Reflection;
    using System.Linq.Expressions;
    using System.Data.Objects;
    using System.Data;

    using Vodoo;
    using Vodoo.Interfaces;

    /// <summary>
    /// Generic repository pattern
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <typeparam name="TObjectContext"></typeparam>
    public class EntityFrameworkRepository<TEntity, TObjectContext> : IRepository<TEntity>
        where TObjectContext : ObjectContext
        where TEntity : class, new()
    {
        /// <summary>
        /// One instance per closed generic type, shared by every repository of that entity and
        /// context pair.
        /// </summary>
        protected static TEntity instance = new TEntity();
        private ObjectSet<TEntity> _objectSet;

        #region Properties
        /// <summary>
        /// Intializing fx for IsNew
        /// </summary>
        public virtual Func<TEntity, bool> IsNew
        {
            get;
            set;
        }
        /// <summary>
        /// Default Sort Order,must be overriden for paging to work without specifying a sort order.
        /// </summary>
        public virtual string DefaultSortOrder
        {
            get;
            set;
        }
        /// <summary>
        /// Allow to use your own default query, ex for computed field
        /// </summary>
        public virtual ObjectQuery<TEntity> DefaultQuery
        {
            get { return this.objectSet; }
        }
        #endregion

        #region Protected Api

        protected IUnitOfWork _unitOfWork { get; set; }

        protected TObjectContext ctx { get; set; }
        protected string EntitySetName
        {
            get
            {
                // The entity set name is what AddObject and AttachTo need to place the entity in
                // the right set.
                return this.objectSet.EntitySet.Name;
            }
        }

        protected ObjectSet<TEntity> objectSet
        {
            get
            {
                // The object set is created once and cached for the lifetime of this repository.
                if (_objectSet == null)
                    _objectSet = this.ctx.CreateObjectSet<TEntity>();
                return _objectSet;
            }
        }

        protected string EntityName
        {
            get
            {
                return string.Format("{0}.{1}", this.objectSet.EntitySet.EntityContainer, this.objectSet.EntitySet.Name);
            }
        }

        /// <summary>
        /// Gets your context from the unit of work
        /// </summary>
        public virtual void SetContextFromUnitOfWork()
        {

        }
        #endregion

        /// <summary>
        /// Return an ObjectQuery with the load options added, expects a list of include Expressions
        /// </summary>
        /// <param name="options">Include Expressions</param>
        /// <returns></returns>
        public virtual ObjectQuery<TEntity> ProcessLoadOptions(Expression<Func<TEntity, object>>[] options)
        {
            List<string> list = new List<string>();
            foreach (var exp in options)
            {
                // Each expression must be a direct property access such as x => x.Orders; any
                // other shape fails here with a null reference, and nested paths are not
                // supported.
                var includeOption = ((exp.Body as MemberExpression).Member as PropertyInfo).Name;
                list.Add(includeOption);
            }
            var query = this.DefaultQuery;
            foreach (var item in list)
                query = query.Include(item);
            return query;
        }


        #region Constructors

        public EntityFrameworkRepository(TObjectContext context)
        {
            ctx = context;
        }

        public EntityFrameworkRepository(IUnitOfWork unitOfWork)
        {
            // Without a unit of work there is no way to obtain a context, so construction stops
            // here.
            if (unitOfWork == null)
                throw new System.NotSupportedException("");
            _unitOfWork = unitOfWork;
            // Subclasses must override this to assign ctx, otherwise ctx stays null and the first
            // data call fails.
            SetContextFromUnitOfWork();
        }
        #endregion


        #region Manage  Data
        public virtual void Insert(TEntity entity)
        {
            // Adds the entity in the Added state; the insert happens when the context saves.
            this.ctx.AddObject(EntitySetName, entity);
        }
        public virtual void Update(TEntity entity)
        {
            // Attaches in the Unchanged state; call SetObjectState afterwards so the change is
            // actually written.
            this.ctx.AttachTo(EntitySetName, entity);
        }
        public void Delete(TEntity entity)
        {
            this.ctx.DeleteObject(entity);
        }
        /// <summary>
        /// Returns a paged list of entities
        /// </summary>
        /// <param name="predicate">Predicate Filtering Options</param>
        /// <param name="options">Paging, Sorting Fitler Options</param>
        /// <param name="loadOptions">Load Options</param>
        /// <returns></returns>
        public virtual PagedList<TEntity> Get(Expression<Func<TEntity, bool>> predicate = null, PagingOptions options = null, params Expression<Func<TEntity, object>>[] loadOptions)
        {
            var query = ProcessLoadOptions(loadOptions);
            // The paged list is built from the options as passed, which may still be null here.
            var entities = new PagedList<TEntity>(options);
            IQueryable<TEntity> items = null;
            if (predicate != null)
            {
                items = query.Where(predicate);
            }
            else
            {
                items = query;
            }
            if (options == null) options = PagingOptions.Default;
            // This writes the default sort back into the caller's options object, so it stays set
            // after the call.
            if (string.IsNullOrEmpty(options.Sort))
                options.Sort = this.DefaultSortOrder;
            if (options.WithPaging)
            {
                // Skip needs an ordered query, so paging without a sort order throws.
                if (string.IsNullOrEmpty(options.Sort))
                    throw new Exception("Entity framework requires that a sort order be set when using paging.");
                // The count is taken on the filtered query before sorting and paging, so
                // TotalRecords is the full match count.
                entities.TotalRecords = items.Count();
                entities.AddRange(
                    items.OrderBy(options.Sort)
                        .Skip(options.StartRow)
                        .Take(options.PageSize)
                        .ToList()
                );
            }
            else
            {
                entities.AddRange(
                    items.ToList()
                );
                // Here TotalRecords equals the number of rows loaded.
                entities.TotalRecords = entities.Data.Count;
            }
            return entities;
        }
        /// <summary>
        /// Returns the first or default element
        /// </summary>
        /// <param name="predicate">Filtering Predicate</param>
        /// <param name="loadOptions">Load Options</param>
        /// <returns></returns>
        public virtual TEntity First(Expression<Func<TEntity, bool>> predicate = null, params Expression<Func<TEntity, object>>[] loadOptions)
        {
            IQueryable<TEntity> items = ProcessLoadOptions(loadOptions);
            if (predicate != null)
                items = items.Where(predicate);
            return items.FirstOrDefault();
        }
        /// <summary>
        /// Returns the top unique record count for items with the predicate specified
        /// </summary>
        /// <param name="predicate">Filtering Predicate</param>
        /// <returns></returns>
        public long Count(Expression<Func<TEntity, bool>> predicate = null)
        {
            IQueryable<TEntity> query = this.DefaultQuery;
            if (predicate != null)
                query = query.Where(predicate);
            return query.Count();
        }
        #endregion

        public IQueryable<TEntity> Query()
        {
            return this.DefaultQuery;
        }
    }
}
