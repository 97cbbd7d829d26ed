namespace Vodoo
{
    using Vodoo.Interfaces;

    /// <summary>
    /// Hands out the repository for an entity type. The application sets one in App.Container at
    /// startup.
    /// </summary>
    public interface IContainer
    {
        IRepository<T> ResolveRepository<T>() where T : class, new();
    }
}
