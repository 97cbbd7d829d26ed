/*
 * Marks an entity tracked by an Entity Framework ObjectContext as Modified when its id is zero or
 * more, or as Added when the id is negative.
 */
namespace Voodoo.Data
{
    using System;
    using Vodoo;

    public static class EntityFrameworkExtensions
    {
        public static void SetObjectState(this System.Data.Objects.ObjectContext ctx, object entity, int id)
        {
            ctx.SetObjectState(entity, (long)id);
        }
        public static void SetObjectState(this System.Data.Objects.ObjectContext ctx, object entity, long id)
        {
            var  state = ctx.ObjectStateManager.GetObjectStateEntry(entity);
            if (id >= 0) 
                state.ChangeState(System.Data.EntityState.Modified);
            else
                state.ChangeState(System.Data.EntityState.Added);
         }
    }
}
