namespace Vodoo.Interfaces
{
    using System;
    using System.Linq.Expressions;
    using Voodoo;

    /// <summary>
    /// The repository that App resolves through its container for an entity type.
    /// </summary>
    public interface IRepository<TEntity> where TEntity : class, new()
    {
        PagedList<TEntity> Get(Expression<Func<TEntity, bool>> predicate = null, PagingOptions options = null, params Expression<Func<TEntity, object>>[] loadOptions);
        TEntity First(Expression<Func<TEntity, bool>> predicate = null, params Expression<Func<TEntity, object>>[] loadOptions);
        long Count(Expression<Func<TEntity, bool>> predicate = null);
    }
}
