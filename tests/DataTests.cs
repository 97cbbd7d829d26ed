/*
 * Runs both repository kinds and App against seeded SQLite files. Each test creates its own file,
 * so its writes never reach another test. The Entity Framework test uses one ShopContext per block
 * and commits with SaveChanges, then reopens the file to check the result. Each Linq(file) call
 * builds a new DataContext, so reads through it see only what an earlier SubmitChanges wrote.
 */
using System.Data.Linq;
using System.Linq;
using Vodoo;
using Vodoo.Interfaces;
using Voodoo.Data;
using Voodoo.Tests.Data;
using Xunit;

namespace Voodoo.Tests
{
    public class DataTests
    {
        class ShopContainer : IContainer
        {
            /// <summary>
            /// Must be set before App asks for a repository; each resolved repository opens its own
            /// context on this file.
            /// </summary>
            public string File;

            public IRepository<T> ResolveRepository<T>() where T : class, new()
            {
                return new LinqToSqlRepository<T, DataContext>(ShopDatabase.Linq(File));
            }
        }

        static EntityFrameworkRepository<T, ShopContext> Entities<T>(ShopContext context) where T : class, new()
        {
            return new EntityFrameworkRepository<T, ShopContext>(context);
        }

        static LinqToSqlRepository<Customer, DataContext> Linq(string file)
        {
            return new LinqToSqlRepository<Customer, DataContext>(ShopDatabase.Linq(file));
        }

        [Fact]
        public void EntityFrameworkRepositoryReadsAndWrites()
        {
            var file = ShopDatabase.Create();
            using (var context = new ShopContext(file))
            {
                var customers = Entities<Customer>(context);
                // Id < 3 leaves Ann and Bob, so TotalRecords is 2. Sorted by Name descending they
                // run Bob, Ann, and the page holds only Bob, with his one order of 20 loaded
                // through c => c.Orders.
                var page = customers.Get(c => c.Id < 3, new PagingOptions("Name Desc", 1, 0), c => c.Orders);
                Assert.Equal(2, page.TotalRecords);
                Assert.Equal("Bob", page.Data.Single().Name);
                Assert.Equal(20, page.Data.Single().Orders.Single().Total);
                var orders = Entities<Order>(context);
                // CustomerId descending puts Bob's order (20) first, then Ann's orders by Total
                // descending, 30 and 10.
                Assert.Equal(new[] { 20, 30, 10 }, orders.Get(null, new PagingOptions("CustomerId Desc,Total Desc")).Data.Select(o => o.Total));
                // Without paging no sort order is needed.
                Assert.Equal(3, orders.Get(null, PagingOptions.None).Count());
                Assert.Equal("Bob", customers.First(c => c.Name.StartsWith("B")).Name);
                // Bob and Cid remain.
                Assert.Equal(2, customers.Count(c => c.Name != "Ann"));
                Assert.Equal(3, customers.Query().Count());
                customers.Insert(new Customer { Name = "Dee" });
                // Neither change reaches the file until SaveChanges below.
                customers.Delete(customers.First(c => c.Name == "Cid"));
                context.SaveChanges();
            }
            using (var context = new ShopContext(file))
            {
                // Values posted before Update are written, and a negative key inserts.
                var bob = new Customer { Id = 2, Name = "Bobby" };
                var eve = new Customer { Id = -1, Name = "Eve" };
                Entities<Customer>(context).Update(bob);
                Entities<Customer>(context).Update(eve);
                context.SetObjectState(bob, bob.Id);
                context.SetObjectState(eve, eve.Id);
                context.SaveChanges();
            }
            // After both saves, Cid is gone and Dee, Bobby and Eve are present.
            using (var context = new ShopContext(file))
                Assert.Equal(new[] { "Ann", "Bobby", "Dee", "Eve" }, Entities<Customer>(context).Query().OrderBy(c => c.Name).Select(c => c.Name));
        }

        [Fact]
        public void LinqToSqlRepositoryReadsAndWrites()
        {
            var file = ShopDatabase.Create();
            // Same trace as the Entity Framework test: Ann and Bob pass the filter, and only Bob
            // is on the page.
            var page = Linq(file).Get(c => c.Id < 3, new PagingOptions("Name Desc", 1, 0), c => c.Orders);
            Assert.Equal(2, page.TotalRecords);
            Assert.Equal("Bob", page.Data.Single().Name);
            Assert.Equal(20, page.Data.Single().Orders.Single().Total);
            Assert.Equal("Bob", Linq(file).First(c => c.Name.StartsWith("B")).Name);
            Assert.Equal(2, Linq(file).Count(c => c.Name != "Ann"));

            // The repository and SubmitChanges share this one context, so the insert, delete and
            // update below are written together at SubmitChanges.
            var context = ShopDatabase.Linq(file);
            var customers = new LinqToSqlRepository<Customer, DataContext>(context);
            customers.Insert(new Customer { Name = "Dee" });
            customers.Delete(customers.First(c => c.Name == "Cid"));
            // Load options given after the context's first query still answer.
            Assert.Equal(2, customers.First(c => c.Name == "Ann", c => c.Orders).Orders.Count);
            // Values posted before Update are written.
            customers.Update(new Customer { Id = 2, Name = "Bobby" });
            context.SubmitChanges();
            // A fresh context reads the file: Cid deleted, Bob renamed, Dee added.
            Assert.Equal(new[] { "Ann", "Bobby", "Dee" }, Linq(file).Query().OrderBy(c => c.Name).Select(c => c.Name));
        }

        [Fact]
        public void AppResolvesRepositoriesThroughTheContainer()
        {
            App.Container = new ShopContainer { File = ShopDatabase.Create() };
            // Id > 1 leaves Bob and Cid, and Name descending puts Cid alone on the page.
            Assert.Equal("Cid", App.Get<Customer>(c => c.Id > 1, new PagingOptions("Name Desc", 1, 0)).Data.Single().Name);
            // Ann has orders 10 and 30.
            Assert.Equal(2, App.First<Customer>(c => c.Name == "Ann", c => c.Orders).Orders.Count);
            // With no predicate every customer counts.
            Assert.Equal(3, App.Count<Customer>());
        }
    }
}
