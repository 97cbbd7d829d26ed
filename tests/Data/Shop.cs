using System;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Objects;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    class ModuleInitializerAttribute : Attribute { }
}

namespace Voodoo.Tests.Data
{
    static class Setup
    {
        /// <summary>
        /// Runs when the test assembly loads, before any test.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Run()
        {
            // Read App.config's data providers now: once a test makes an HttpContext, System.Web
            // answers configuration requests instead.
            DbProviderFactories.GetFactoryClasses();
            // Mono's System.Data.Entity lacks its schema resources; the net48 reference assembly,
            // embedded at build time, holds them.
            var reference = new Lazy<Assembly>(() =>
            {
                using (var stream = typeof(Setup).Assembly.GetManifestResourceStream("System.Data.Entity.dll"))
                using (var bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return Assembly.ReflectionOnlyLoad(bytes.ToArray());
                }
            });
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) => reference.Value;
            // SQLite reports INTEGER as Int64; the model's keys are Int32.
            SQLiteConnection.Changed += (sender, e) =>
            {
                var connection = sender as SQLiteConnection;
                if (e.EventType != SQLiteConnectionEventType.Opened || connection == null) return;
                connection.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
                connection.AddTypeMapping("INTEGER", DbType.Int32, false);
            };
        }
    }

    /// <summary>
    /// The model an application owns: mapped for LINQ to SQL by attributes, and for Entity
    /// Framework by the embedded Shop.csdl, Shop.ssdl and Shop.msl.
    /// </summary>
    [Table(Name = "Customers")]
    public class Customer
    {
        EntitySet<Order> orders = new EntitySet<Order>();
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string Name { get; set; }
        [Association(Storage = "orders", OtherKey = "CustomerId")]
        public EntitySet<Order> Orders { get { return orders; } set { orders.Assign(value); } }
    }

    [Table(Name = "Orders")]
    public class Order
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int CustomerId { get; set; }
        [Column] public int Total { get; set; }
    }

    public class ShopContext : ObjectContext
    {
        public ShopContext(string file)
            : base("metadata=res://*/;provider=System.Data.SQLite;provider connection string='Data Source=" + file + "'", "ShopContext")
        {
        }
    }

    public static class ShopDatabase
    {
        /// <summary>
        /// A new database file with customers Ann (orders 10 and 30), Bob (20) and Cid.
        /// </summary>
        public static string Create()
        {
            var file = Path.GetTempFileName();
            using (var connection = new SQLiteConnection("Data Source=" + file))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL);"
                    + "CREATE TABLE Orders (Id INTEGER PRIMARY KEY AUTOINCREMENT, CustomerId INTEGER NOT NULL, Total INTEGER NOT NULL);"
                    + "INSERT INTO Customers (Name) VALUES ('Ann'), ('Bob'), ('Cid');"
                    + "INSERT INTO Orders (CustomerId, Total) VALUES (1, 10), (2, 20), (1, 30);";
                command.ExecuteNonQuery();
            }
            return file;
        }

        public static DataContext Linq(string file)
        {
            return new DataContext(new Stubs.SqlServerConnection(new SQLiteConnection("Data Source=" + file)));
        }
    }
}
