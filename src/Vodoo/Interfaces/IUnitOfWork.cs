namespace Vodoo.Interfaces
{
    /// <summary>
    /// Handed to a repository's constructor; subclasses take their context from it in
    /// SetContextFromUnitOfWork.
    /// </summary>
    public interface IUnitOfWork
    {
    }
}
