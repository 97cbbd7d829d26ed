/*
 * Creates and seeds a SQLite database on first run, then plays an MVC request from the console.
 * Each command-line argument becomes a posted form field, FormHelper turns the form into paging
 * options and an action, and App.Get fetches one page of products through the registered
 * container. The page's rows, record text and action are printed, then its five pager buttons are
 * rendered through an HtmlHelper built over a console-backed HttpContext. App.Container must be
 * set before App.Get, since App resolves the repository through it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using System.Web;
using System.Web.Mvc;
using Mono.Data.Sqlite;
using Vodoo;
using Vodoo.Interfaces;
using Vodoo.MVC;
using Voodoo;
using Voodoo.Data;
using Voodoo.MVC;
using Voodoo.Stubs;

namespace Voodoo.Example
{
    [Table(Name = "Products")]
    public class Product
    {
        [Column(IsPrimaryKey = true)] public int Id { get; set; }
        [Column] public string Name { get; set; }
    }

    /// <summary>
    /// Hands out LINQ to SQL repositories over the SQL Server stand-in on a SQLite file.
    /// </summary>
    class Container : IContainer
    {
        /// <summary>
        /// One path beside the executable, used both by Main's seeding and by every repository the
        /// container makes.
        /// </summary>
        public static readonly string File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.db");

        public IRepository<T> ResolveRepository<T>() where T : class, new()
        {
            // Each call builds a new DataContext on a new connection, so two resolved repositories
            // never share tracked entities.
            return new LinqToSqlRepository<T, DataContext>(new DataContext(new SqlServerConnection(new SqliteConnection("Data Source=" + File))));
        }
    }

    /// <summary>
    /// Does an MVC application's part: reads a posted form (one name=value per argument), pages
    /// through a table with App.Get, and renders the pager buttons as a view would.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // Seeding runs only when the file is absent; an existing file is used as it stands.
            if (!System.IO.File.Exists(Container.File))
            {
                using (var connection = new SqliteConnection("Data Source=" + Container.File))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    // An INTEGER PRIMARY KEY column takes SQLite's rowid, so the inserts give only
                    // Name and a new file numbers the twelve products 1 to 12.
                    command.CommandText = "CREATE TABLE Products (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL)";
                    command.ExecuteNonQuery();
                    command.CommandText = "INSERT INTO Products (Name) VALUES (@name)";
                    // One parameter object is reused: each pass sets its Value and reruns the same
                    // insert.
                    var name = command.Parameters.Add("@name", System.Data.DbType.String);
                    foreach (var product in "Apple Banana Cherry Date Elderberry Fig Grape Honeydew Kiwi Lemon Mango Nectarine".Split(' '))
                    {
                        name.Value = product;
                        command.ExecuteNonQuery();
                    }
                }
            }
            App.Container = new Container();

            // Each argument must contain '=': without one, LastIndexOf gives -1 and Substring
            // throws. For example, "Page_Next=x" posts a field Page_Next with the value x.
            var form = new FormCollection();
            // Split at the last '=', since a Sort_ field name ends in Base64 padding.
            foreach (var arg in args)
                form.Add(arg.Substring(0, arg.LastIndexOf('=')), arg.Substring(arg.LastIndexOf('=') + 1));
            var formHelper = new FormHelper("Name");
            formHelper.SetFormData(form);

            // A null predicate takes every row, so only the paging options limit what comes back.
            var page = App.Get<Product>(null, formHelper.PagingOptions);
            foreach (var product in page.Data)
                Console.WriteLine("{0} {1}", product.Id, product.Name);
            Console.WriteLine(page.RecordsVerbiage);
            Console.WriteLine("Action: {0}", formHelper.Action);

            // The response writes to Console.Out, and the request is for the site root on
            // localhost.
            var http = new HttpContextWrapper(new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(Console.Out)));
            // The page is the view's model, so the buttons below read their paging state from it.
            var view = new ViewPage { ViewData = new ViewDataDictionary<PagedList<Product>>(page) };
            var html = new HtmlHelper<PagedList<Product>>(new ViewContext { HttpContext = http, ViewData = view.ViewData }, view);
            Console.WriteLine(page.FirstButton(html).ToHtmlString());
            Console.WriteLine(page.PrevButton(html).ToHtmlString());
            Console.WriteLine(page.NextButton(html).ToHtmlString());
            Console.WriteLine(page.LastButton(html).ToHtmlString());
            Console.WriteLine(page.SearchButton(html).ToHtmlString());
        }
    }
}
