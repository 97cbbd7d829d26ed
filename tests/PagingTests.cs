/*
 * Exercises the Voodoo.Data paging types without a web request. Query extensions are tested for
 * sorting, paging and combining predicates, and PagingOptions for page arithmetic, edge cases and
 * copying. PagedList is checked through a DataContractSerializer round trip. Expected numbers
 * follow from the default page size of 20 that the tests assert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml;
using Vodoo.Utility;
using Voodoo.Data;
using Xunit;

namespace Voodoo.Tests
{
    public class PagingTests
    {
        [Fact]
        public void QueryHelpersPageSortAndCompose()
        {
            // Each Age is set to the name's length, so every person is 3.
            var people = new[] { "Ann", "Bob", "Cid", "Dee" }.Select(n => new Person { Name = n, Age = n.Length }).AsQueryable();
            // Name Desc orders Dee, Cid, Bob, Ann; page size 2 from start row 1 skips Dee and
            // yields Cid, Bob.
            Assert.Equal(new[] { "Cid", "Bob" }, people.ApplyPagingOptions(new PagingOptions("Name Desc", 2, 1)).Select(p => p.Name));
            Expression<Func<Person, bool>> afterAnn = p => p.Name.CompareTo("Ann") > 0;
            Expression<Func<Person, bool>> notDee = p => p.Name != "Dee";
            // AndAlso keeps names after Ann that are not Dee, which is Bob and Cid.
            Assert.Equal(new[] { "Bob", "Cid" }, people.Where(afterAnn.AndAlso(notDee)).Select(p => p.Name));
            // OrElse adds Ann back, so all four match.
            Assert.Equal(4, people.Count(afterAnn.OrElse(p => p.Name == "Ann")));
            // A null left side yields the right expression itself, not a wrapper around it.
            Assert.Same(notDee, ((Expression<Func<Person, bool>>)null).AndAlso(notDee));
            Assert.Equal("Name", new Person().GetName(p => p.Name));
            Assert.Equal("Age", new Person().GetName(p => p.Age));
            // GetMethod reads the member name from a lambda returning a delegate, for a
            // delegate-typed property as well as a method group.
            Assert.Equal("Go", new { Go = (Action)null }.GetMethod(x => x.Go));
            Assert.Equal("Clear", new List<int>().GetMethod(l => l.Clear));
        }

        [Fact]
        public void PagingOptionsComputeThePageAndKeepTheFilterEncoded()
        {
            // PageSize stays at its default of 20. 45 records make three pages, and row 40 sits on
            // index 2, page 3, which is also the last.
            var options = new PagingOptions { StartRow = 40, TotalRecords = 45, Filter = "a b", Path = "/list" };
            Assert.Equal(3, options.TotalPages);
            Assert.Equal(2, options.CurrentPageIndex);
            Assert.Equal(3, options.CurrentPageNumber);
            Assert.False(options.IsFirstPage);
            Assert.True(options.IsLastPage);
            // The verbiage counts rows from zero, giving 40 to 44 rather than 41 to 45.
            Assert.Equal("Records 40 to 44 of 45", options.RecordsVerbiage);
            Assert.Equal(TextEncoder.Base64Encode("a b"), options.FilterBackingField);
            var copy = new PagingOptions(options);
            // The copy constructor carries every listed field, including the default PageSize 20
            // and WithPaging true.
            Assert.Equal(new object[] { 40, 20, 45, "a b", "/list", true }, new object[] { copy.StartRow, copy.PageSize, copy.TotalRecords, copy.Filter, copy.Path, copy.WithPaging });
            Assert.False(PagingOptions.None.WithPaging);
            Assert.True(PagingOptions.Default.IsFirstPage);
        }

        [Fact]
        public void PageArithmeticAtTheEdges()
        {
            // 40 records at 20 per page make exactly two pages, with no extra partial page.
            Assert.Equal(2, new PagingOptions { TotalRecords = 40 }.TotalPages);
            // Row 19 is still on page one, and row 20 begins the last page.
            Assert.False(new PagingOptions { StartRow = 19, TotalRecords = 40 }.IsLastPage);
            Assert.True(new PagingOptions { StartRow = 20, TotalRecords = 40 }.IsLastPage);
            // PageSize 0 means every record on one page; no records makes the first page the last.
            var all = new PagingOptions { PageSize = 0, StartRow = 5, TotalRecords = 40 };
            Assert.Equal(new[] { 0, 0 }, new[] { all.TotalPages, all.CurrentPageIndex });
            Assert.True(all.IsFirstPage && all.IsLastPage);
            Assert.True(new PagingOptions().IsLastPage);
            // A null filter stays null rather than encoding to a string.
            Assert.Null(new PagingOptions { Filter = null }.FilterBackingField);
            // Copying from null falls back to the defaults.
            Assert.Equal(20, new PagingOptions(null).PageSize);
        }

        [Fact]
        public void PagedListCarriesRowsThroughADataContract()
        {
            // TotalRecords and Filter set on the options travel with the list as its state.
            var list = new PagedList<string>(new PagingOptions("Name") { TotalRecords = 3, Filter = "x" });
            list.Add("a");
            list.AddRange(new[] { "b", "c" });
            Assert.Equal(3, list.Count());
            // GetState returns a plain PagingOptions, not the list type, so the rows are not part
            // of it.
            var state = list.GetState();
            Assert.Equal(typeof(PagingOptions), state.GetType());
            Assert.Equal("Name", state.Sort);
            var xml = list.ToDataContractXml();
            // Reading the XML back with a serializer for the same generic type shows that rows and
            // paging fields both survive.
            var copy = (PagedList<string>)new DataContractSerializer(typeof(PagedList<string>)).ReadObject(XmlReader.Create(new System.IO.StringReader(xml)));
            Assert.Equal(new[] { "a", "b", "c" }, copy.Data);
            Assert.Equal(new object[] { "Name", 3, "x" }, new object[] { copy.Sort, copy.TotalRecords, copy.Filter });
            // Null Data counts as zero rows.
            Assert.Equal(0, new PagedList<int> { Data = null }.Count());
        }

        [Fact]
        public void SortConstructorTakesTheParameterlessDefaults()
        {
            // The sort-only constructor must still apply page size 20, start row 0 and paging on.
            var options = new PagingOptions("Name");
            Assert.Equal(20, options.PageSize);
            Assert.Equal(0, options.StartRow);
            Assert.True(options.WithPaging);
        }
    }
}
