/*
 * Holds an MVC action, controller and route values so a URL can be built later, with Copy and
 * WithRouteValue for deriving variants.
 */
namespace Voodoo.MVC {
    using System.Web.Routing;
    using System.Web.Mvc;
    using System;

    public class ActionResultToken {
        public string Action { get; set; }
        public string Controller { get; set; }
        public RouteValueDictionary RouteValues { get; set; }
        /// <summary>
        /// Instance must be set, since the URL comes from its Url helper.
        /// </summary>
        public string GetUrl() {
            return Instance.Url.Action(Action, Controller, RouteValues);
        }
        public Controller Instance { get; set; }
        public ActionResultToken() {
            RouteValues = new RouteValueDictionary();
        }
        public ActionResultToken Copy() {
            ActionResultToken newToken = new ActionResultToken();
            newToken.Controller = Controller;
            newToken.Action = Action;
            newToken.Instance = Instance;
            newToken.RouteValues.Clear();
            // The copy gets its own dictionary, so changing its keys leaves this token unchanged;
            // the values are shared, not cloned.
            foreach (var item in this.RouteValues) {
                newToken.RouteValues.Add(item.Key, item.Value);
            }
            return newToken;
        }
        /// <summary>
        /// Changes this token and returns it, so calls can be chained.
        /// </summary>
        public ActionResultToken WithRouteValue(string key, object value) {
            if (RouteValues.ContainsKey(key))
                RouteValues[key] = value;
            else
                RouteValues.Add(key, value);
            return this;
        }
    }

}
