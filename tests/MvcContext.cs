/*
 * Supplies the fixtures the UI and paging tests build on: sample model types, an empty
 * HomeController and MvcContext. MvcContext.Html wires an HtmlHelper for a given model onto a
 * plain request at the site root. It pairs that with a one-route table and a controller whose
 * UrlHelper uses the same table.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Voodoo.Tests
{
    public class HomeController : Controller
    {
    }

    public enum Role { Admin, PowerUser }

    /// <summary>
    /// The enum is byte-backed so that enum parsing is tested with a non-int underlying type.
    /// </summary>
    public enum Level : byte { Low, High }

    [Serializable]
    public class Address
    {
        public string City { get; set; }
    }

    [Serializable]
    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public Role Role { get; set; }
        public Address Address { get; set; }
    }

    /// <summary>
    /// What MVC hands a view: an HtmlHelper over a ViewContext on a plain HttpContext, and a
    /// controller whose UrlHelper uses a real route table.
    /// </summary>
    public static class MvcContext
    {
        /// <summary>
        /// Renders nothing; ViewContext requires a view instance, and nothing is drawn through it.
        /// </summary>
        class NoView : IView
        {
            public void Render(ViewContext viewContext, TextWriter writer) { }
        }

        public static HtmlHelper<T> Html<T>(T model)
        {
            var http = new HttpContextWrapper(new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter())));
            var routes = new RouteCollection();
            // The Default route is what turns Home, Edit and id 1 into /Home/Edit/1 in the URL
            // tests.
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            var routeData = new RouteData();
            routeData.Values["controller"] = "Home";
            routeData.Values["action"] = "Index";
            var controller = new HomeController();
            controller.ControllerContext = new ControllerContext(http, routeData, controller);
            controller.Url = new UrlHelper(new RequestContext(http, routeData), routes);
            var viewData = new ViewDataDictionary<T>(model);
            var viewContext = new ViewContext(controller.ControllerContext, new NoView(), viewData, new TempDataDictionary(), new StringWriter());
            // The view page and the context share one ViewDataDictionary, so either sees the same
            // model.
            return new HtmlHelper<T>(viewContext, new ViewPage { ViewData = viewData }, routes);
        }
    }
}
