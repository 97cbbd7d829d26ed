/*
 * Renders markup through the Voodoo.MVC helpers on the MvcContext fixture and compares whole or
 * partial HTML. The targets are pager buttons from PagingOptions, button layouts, input controls,
 * ColumnBuilder grid columns, link commands and ActionResultToken URLs. Ann is the shared model.
 * Edit builds a token for Home/Edit with id 1 whose Instance is the fixture's controller, which is
 * what lets GetUrl produce /Home/Edit/1. Many assertions pin exact spacing and attribute order, so
 * small rendering changes make them fail.
 */
using System;
using System.Linq;
using System.Web.Routing;
using Vodoo.Utility;
using Voodoo.MVC;
using Xunit;

namespace Voodoo.Tests
{
    public class UITests
    {
        static readonly Person Ann = new Person { Name = "Ann", Age = 42, Role = Role.PowerUser, Address = new Address { City = "Oslo" } };

        /// <summary>
        /// Each call builds a fresh token on a fresh context, so tests can change the result
        /// freely.
        /// </summary>
        static ActionResultToken Edit()
        {
            return new ActionResultToken { Controller = "Home", Action = "Edit", Instance = MvcContext.Html(Ann).Controller() }.WithRouteValue("id", 1);
        }

        [Fact]
        public void NextButtonSubmitsPageNext()
        {
            // Next is enabled here, because start row 0 of 45 records is not the last page.
            var html = new PagingOptions { TotalRecords = 45 }.NextButton(MvcContext.Html(new PagingOptions())).ToHtmlString();
            Assert.StartsWith("<button", html);
            Assert.Contains("name=\"Page_Next\"", html);
            Assert.Contains("ui-icon-seek-next", html);
            Assert.Contains("title=\"Next Page\"", html);
        }

        [Fact]
        public void PagerDisablesButtonsAtTheEdges()
        {
            var html = MvcContext.Html(Ann);
            var first = new PagingOptions { TotalRecords = 45 };
            // Start row 0 is the first page, so First and Prev carry disabled while Last does not.
            Assert.Contains("disabled=\"disabled\"", first.FirstButton(html).ToHtmlString());
            Assert.Contains("disabled=\"disabled\"", first.PrevButton(html).ToHtmlString());
            Assert.DoesNotContain("disabled", first.LastButton(html).ToHtmlString());
            // Start row 40 of 45 is on the last page, so Last is disabled.
            Assert.Contains("disabled=\"disabled\"", new PagingOptions { StartRow = 40, TotalRecords = 45 }.LastButton(html).ToHtmlString());
            var search = first.SearchButton(html).ToHtmlString();
            Assert.Contains("name=\"DefaultSearch\"", search);
            Assert.Contains("<span class=\"ui-button-text\">Search</span>", search);
        }

        [Fact]
        public void ButtonLayoutsLinksAndToolbarCorners()
        {
            var html = MvcContext.Html(Ann);
            // ButtonFor sets an icon, and clearing it switches the layout class to text-only.
            var save = html.ButtonFor("Save", Icon.search, "Save it");
            save.Icon = null;
            save.Command = "Save";
            save.TargetId = "7";
            save.ButtonStyle = ButtonStyle.ToolBarFirst;
            var text = save.ToHtmlString();
            // With Command and TargetId set and no Id, the id and name become Submit_Save_7, the
            // shape FormHelper splits back into command and target.
            Assert.Contains("id=\"Submit_Save_7\" name=\"Submit_Save_7\"", text);
            Assert.Contains("ui-corner-left", text);
            Assert.Contains("ui-button-text-only", text);
            Assert.EndsWith("><span class=\"ui-button-text\">Save</span></button>", text);

            // AsDisabled adds ui-state-disabled, and an explicit Id replaces the generated id and
            // name.
            var find = html.ButtonFor("Find", Icon.search, "Find it").AsDisabled();
            find.ButtonStyle = ButtonStyle.ToolBarLast;
            find.Id = "go";
            var iconText = find.ToHtmlString();
            Assert.Contains("ui-button-text-icon", iconText);
            Assert.Contains("ui-state-disabled", iconText);
            Assert.Contains("ui-corner-right", iconText);
            Assert.Contains("id=\"go\" name=\"go\"", iconText);

            var link = html.ButtonFor("Open", Icon.search, "Open");
            // A redirect renders an anchor with href and target and no name attribute.
            link.IsRedirect = true;
            link.Url = "/x";
            link.Target = "_blank";
            link.ButtonStyle = ButtonStyle.ToolBarMiddle;
            var a = link.ToHtmlString();
            Assert.StartsWith("<a class=\"linkButton ui-corner-none", a);
            Assert.Contains("href=\"/x\" target=\"_blank\">", a);
            Assert.DoesNotContain("name=", a);

            // A modal button gets an onclick that calls showModal with the URL encoded as &quot;
            // and returns false.
            var modal = html.ButtonFor(Icon.search, "Pick");
            modal.IsModal = true;
            modal.Url = "/pick";
            Assert.Contains("onclick=\"showModal(&quot;/pick&quot;);return false;\"", modal.ToHtmlString());
        }

        [Fact]
        public void ControlForRendersTheMembersInput()
        {
            var html = MvcContext.Html(Ann);
            // ControlFor renders a text input named after the member path and holding the model's
            // current value.
            Assert.Equal("<input id=\"Age\" name=\"Age\" type=\"text\" value=\"42\" />", html.ControlFor(p => p.Age).ToHtmlString());
            // Class b, added last, comes out first. The id and name come from the dotted path,
            // with the id's dot turned into an underscore.
            var city = html.ControlFor(p => p.Address.City).AsReadOnly().WithCssClass("a").WithCssClass("b")
                .WithStyle("width:5em").WithAttribute("name", "other").ToString();
            Assert.Equal("<input class=\"b a\" id=\"Address_City\" name=\"Address.City\" readonly=\"readonly\" style=\"width:5em\" type=\"text\" value=\"Oslo\" />", city);
        }

        [Fact]
        public void ColumnsRenderHeadersAndCells()
        {
            // DefaultWidth 25 and sort Name feed the column's width style and its up decoration.
            var grid = new GridViewModel<Person> { PagingOptions = new PagingOptions("Name"), DefaultWidth = 25 };
            var columns = new ColumnBuilder<Person>();
            var name = columns.For(p => p.Name);
            // A column reads paging and default width from the grid it is attached to.
            name.GridViewModel = grid;
            Assert.Equal("Name", name.GetHeaderValue());
            Assert.True(name.HasHeader);
            var sort = TextEncoder.Base64Encode("Name");
            // A sortable header names itself Sort_ plus the Base64 of the member. Decoration up
            // marks the column that matches the current sort.
            Assert.Equal(string.Format(" name = 'Sort_{0}' id='Sort_{0}' value='Sort_{0}' decoration='up' ", sort), name.GetHeaderAttributes().ToString());
            Assert.Equal("<span  >Ann</span>", name.GetValueCell(Ann).ToString());
            name.Build();
            Assert.Equal("width:25%", name.Attributes.Single().Value);

            // WithNoSort empties the header attributes, and Build puts nowrap before the explicit
            // width.
            var city = columns.For(p => p.Address.City).WithHeaderText("Town").WithNoSort().WithWidth("5em").WithNoWrap();
            city.GridViewModel = grid;
            city.Build();
            Assert.Equal("Town", city.GetHeaderValue());
            Assert.Equal("", city.GetHeaderAttributes().ToString());
            Assert.Equal(new[] { "white-space:nowrap", "width:5em" }, city.Attributes.Select(e => e.Value));
            Assert.Equal("<span  >Oslo</span>", city.GetValueCell(Ann).ToString());

            // A format column fills its placeholders from the given arguments, whatever the row.
            Assert.Equal("<span  >1-2</span>", columns.For("{0}-{1}", 1, 2).GetValueCell(Ann).ToString());
            Assert.Equal("<span  ><a href='/'>Home</a></span>", columns.For("Home", "/").GetValueCell(Ann).ToString());
            Assert.Equal("<span  ><a href='/go'>Go</a></span>", columns.ForRedirect("Go", "/go").GetValueCell(Ann).ToString());
            Assert.False(columns.ForRedirect("Go", "/go").HasHeader);
            // Six columns: two member columns, a format column, a link and two redirect columns.
            Assert.Equal(6, columns.Count);
        }

        [Fact]
        public void ColumnCellsTruncateEncodeHideAndFormat()
        {
            var columns = new ColumnBuilder<Person>();
            var longName = new Person { Name = "Elizabeth <b>" };
            // Max length 5 keeps Eliza and appends ' ...', with the full encoded text in the
            // title.
            Assert.Equal("<span title=\"Elizabeth &lt;b&gt;\" >Eliza ...</span>", columns.For(p => p.Name).WithMaxLength(5).GetValueCell(longName).ToString());
            Assert.Equal("<span  >Elizabeth &lt;b&gt;</span>", columns.For(p => p.Name).WithNoMaxLength().GetValueCell(longName).ToString());
            // WithNoEncoding writes the raw markup into the cell.
            Assert.Equal("<span  >Elizabeth <b></span>", columns.For(p => p.Name).WithNoEncoding().GetValueCell(longName).ToString());
            // ShowIf is false for Ann at age 42, so the cell is empty.
            Assert.Equal("<span  ></span>", columns.For(p => p.Name).ShowIf(p => p.Age > 50).GetValueCell(Ann).ToString());
            // Enum values are split at capitals, so PowerUser shows as Power User.
            Assert.Equal("<span  >Power User</span>", columns.For(p => p.Role).GetValueCell(Ann).ToString());
            Assert.Equal("<span  >42.0</span>", columns.For(p => p.Age).WithFormat("{0:0.0}").GetValueCell(Ann).ToString());

            // ForContainer loads the URL with call=ajax into container list, and WithConfirmation
            // wraps that call in a confirm check.
            var edit = columns.ForContainer("Edit", "list", p => Edit());
            edit.Command.WithConfirmation("Sure?");
            Assert.Equal("<span  ><a href='/Home/Edit/1' onclick=\"if (confirm('Sure?')) {fillContainer('list','/Home/Edit/1?call=ajax');return false;} return false;\" >Edit</a></span>",
                edit.GetValueCell(Ann).ToString());
            // ForDelete renders a plain link here, with no onclick.
            Assert.Equal("<span  ><a href='/Home/Edit/1'  >Delete</a></span>", columns.ForDelete("Delete", p => Edit()).GetValueCell(Ann).ToString());
        }

        [Fact]
        public void CommandRendersLinksAjaxAndScripts()
        {
            var html = MvcContext.Html(Ann);
            Assert.Equal("<a href='/Home/Edit/1' Title=\"Edit it\" class=\"x\" >Edit</a>", new Command<Person>(html, Edit(), "Edit").WithTitle("Edit it").WithCssClass("x").ToString());
            var ajax = new Command<Person>(html, Edit(), "Edit").WithAjax("list").WithAttributes("rel", "n");
            Assert.Equal("<a href='/Home/Edit/1' rel=\"n\" onclick=\"fillContainer('list','/Home/Edit/1?call=ajax');return false;\" >Edit</a>", ajax.ToString());
            // Rendering twice gives the same markup, so ToString does not pile up attributes.
            Assert.Equal(ajax.ToString(), ajax.ToString());
            // A script command has an empty href and runs the script on click.
            Assert.Equal("<a href='' onclick=\"go()\" >Go</a>", new Command<Person>(html, "go()", "Go").ToString());
            // In the format, {0} is the URL and {2} the text.
            Assert.Equal("[Edit|/Home/Edit/1]", new Command<Person>().WithAction(Edit()).WithText("Edit").WithFormat("[{2}|{0}]").ToString());
            Assert.Equal("/Home/Edit/1?call=ajax", Command<Person>.AjaxifyCall(Edit()).GetUrl());
        }

        [Fact]
        public void ActionResultTokenCopiesRouteValues()
        {
            var token = Edit();
            // Copy gets its own route values, so changing id leaves the original at 1. A value
            // outside the route pattern goes to the query string.
            var copy = token.Copy().WithRouteValue("id", 2).WithRouteValue("page", 3);
            Assert.Equal("/Home/Edit/1", token.GetUrl());
            Assert.Equal("/Home/Edit/2?page=3", copy.GetUrl());
            // The controller instance is shared between token and copy.
            Assert.Same(token.Instance, copy.Instance);
        }

        [Fact]
        public void MvcHelpersRenderSpansIdsAndJson()
        {
            var html = MvcContext.Html(Ann);
            Assert.Equal("<span >Ann &amp; Bob</span>", html.Span("Ann & Bob").ToString());
            // A limit of 6 keeps three characters plus ..., with the full text in a title.
            Assert.Equal("<span  title='abcdefgh' >abc...</span>", html.Span("abcdefgh", 6).ToString());
            Assert.Equal("x", html.Id("x")["id"]);
            Assert.IsType<HomeController>(html.Controller());
            Assert.Equal("b", new RouteValueDictionary().WithRouteValue("a", "b")["a"]);
            Role role;
            // TryParse accepts a numeric string as the underlying value, where 1 is PowerUser, or
            // a member name; an unknown name fails.
            Assert.True(MVCExtensions.TryParse(Role.Admin, "1", out role));
            Assert.Equal(Role.PowerUser, role);
            Assert.True(MVCExtensions.TryParse(Role.Admin, "PowerUser", out role));
            Assert.Equal(Role.PowerUser, role);
            Assert.False(MVCExtensions.TryParse(Role.Admin, "Nobody", out role));
            Level level;
            Assert.True(MVCExtensions.TryParse(Level.Low, "1", out level));
            Assert.Equal(Level.High, level);
            // The JSON keeps the non-ASCII sort as written, and FromJSON restores it.
            var json = new PagingOptions("Nåme").ToJSON();
            Assert.Contains("\"Sort\":\"Nåme\"", json);
            Assert.Equal("Nåme", ((PagingOptions)new PagingOptions().FromJSON(json)).Sort);
        }
    }
}
