namespace Voodoo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using System.Data.Linq;
    using Voodoo;
    using System.Linq.Expressions;
    using System.Data.Objects;
    using System.Data;
    using System.Data.Linq.Mapping;
    using Vodoo;
    using Vodoo.Interfaces;

    /// <summary>
    /// Repository for LINQ 2 SQL (Traditional Repository pattern)
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <typeparam name="TDataContext"></typeparam>
    public class LinqToSqlRepository<TEntity, TDataContext> : IRepository<TEntity>
        where TDataContext : DataContext
        where TEntity : class, new()
    {
        /// <summary>
        /// One instance per closed generic type, shared by every repository of that entity and
        /// context pair; created on first use of the type.
        /// </summary>
        protected static TEntity instance = new TEntity();
        private Table<TEntity> _objectSet;

        #region Properties

        /// <summary>
        /// Allow to use your own default query, ex for computed field
        /// </summary>
        public virtual IQueryable<TEntity> DefaultQuery
        {
            get { return this.objectSet; }
        }

        #endregion

        #region Protected Api

        protected IUnitOfWork _unitOfWork { get; set; }

        protected TDataContext ctx { get; set; }

        protected Table<TEntity> objectSet
        {
            get
            {
                // The table is fetched from the context once and cached, so later calls reuse the
                // same table for the lifetime of this repository.
                if (_objectSet == null)
                    _objectSet = this.ctx.GetTable<TEntity>();
                return _objectSet;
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
        /// Return an IQueryable with the load options added, expects a list of LoadWith and AssociateWith lambda expressions
        /// </summary>
        /// <param name="options">Load With Expressions</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> ProcessLoadOptions(Expression<Func<TEntity, object>>[] options)
        {
            // The query is taken before the load options are set, but LINQ to SQL reads
            // LoadOptions from the context when the query runs, so the options still apply.
            var query = this.DefaultQuery;
            // With no load options the context keeps whatever LoadOptions it already had.
            if (options.Length > 0)
            {
                DataLoadOptions dlo = new DataLoadOptions();
                foreach (var exp in options)
                {
                    dlo.LoadWith<TEntity>(exp);
                }
                // This replaces the context's load options for every later query on this context,
                // not just this one. A context that has already returned results refuses them and
                // keeps its own; the associations then load when first read.
                try { ctx.LoadOptions = dlo; }
                catch (Exception) { }
            }
            return query;
        }

        #region Constructors
        public LinqToSqlRepository(TDataContext context)
        {
            ctx = context;
        }

        public LinqToSqlRepository(IUnitOfWork unitOfWork)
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
            this.objectSet.InsertOnSubmit(entity);
        }


        public virtual void Update(TEntity entity)
        {
            // Attach registers the entity, and Refresh reads its stored values as the original
            // ones, so the members that differ are written when the context submits.
            this.objectSet.Attach(entity);
            this.ctx.Refresh(System.Data.Linq.RefreshMode.KeepCurrentValues, entity);
        }


        public virtual void Delete(TEntity entity)
        {           
            this.objectSet.DeleteOnSubmit(entity);
        }
        public virtual PagedList<TEntity> Get(Expression<Func<TEntity, bool>> predicate = null, PagingOptions options = null, params Expression<Func<TEntity, object>>[] loadOptions)
        {
            // The paged list is built from the options as passed, which may still be null here;
            // the default is applied afterwards only to the local variable.
            var entities = new PagedList<TEntity>(options);
            IQueryable<TEntity> items = ProcessLoadOptions(loadOptions);
            if (predicate != null) items = items.Where(predicate);
            if (options == null) options = PagingOptions.Default;
            if (options.WithPaging)
            {
                // The count is taken on the filtered query before sorting and paging, so
                // TotalRecords is the full match count, not the page size.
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
                // Without paging every matching row is loaded and no sort is applied.
                entities.AddRange(
                    items.ToList()
                );
                // Here TotalRecords equals the number of rows loaded, so a list of 7 rows reports
                // 7.
                entities.TotalRecords = entities.Data.Count;
            }
            return entities;
        }
        /// <summary>
        /// Returns the first or default element
        /// </summary>
        /// <param name="predicate"></param>
        /// <param name="loadOptions"></param>
        /// <returns></returns>
        public virtual TEntity First(Expression<Func<TEntity, bool>> predicate = null, params Expression<Func<TEntity, object>>[] loadOptions)
        {
            IQueryable<TEntity> query = ProcessLoadOptions(loadOptions);
            if (predicate != null)
                query = query.Where(predicate);
            return query.FirstOrDefault();
        }
        /// <summary>
        /// Returns the top unique record count for items with the predicate specified
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public long Count(Expression<Func<TEntity, bool>> predicate = null)
        {
            // Count skips ProcessLoadOptions, so it leaves the context's load options untouched.
            var query = this.DefaultQuery;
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
