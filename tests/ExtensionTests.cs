/*
 * Pins the extension helpers to fixed inputs and expected outputs. The safe conversions fall back
 * to zero, false, "" or EmptyDate when input is null or doesn't parse. The display helpers format
 * names, dates, percents and quarters, and the object helpers clone, serialize and print graphs.
 * Tests that change process-wide state, namely Debug.Listeners and HttpContext.Current, restore it
 * in finally blocks so later tests don't see it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web;
using Vodoo.Utility;
using Xunit;

namespace Voodoo.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void SafeConversionsReadValuesAndDefaults()
        {
            // The value is trimmed, and null gives "".
            Assert.Equal("a", " a ".ToSafeString());
            Assert.Equal("", ((object)null).ToSafeString());
            // "x" doesn't parse, so it gives 0; enum members convert by number, and PowerUser and
            // High are both 1.
            Assert.Equal(new[] { 5, 0, 1, 1 }, new[] { "5".ToSafeInt(), "x".ToSafeInt(), Role.PowerUser.ToSafeInt(), Level.High.ToSafeInt() });
            Assert.Equal(new long[] { 9, 1, 0 }, new[] { "9".ToSafeLong(), Role.PowerUser.ToSafelong(), ((object)null).ToSafeLong() });
            // 70000 is above short's maximum of 32767, so it gives 0 rather than a wrapped value.
            Assert.Equal(new short[] { 3, 0 }, new[] { "3".ToSafeShort(), "70000".ToSafeShort() });
            Assert.Equal(new byte[] { 1, 0, 1, 1, 7 }, new[] { true.ToSafeByte(), false.ToSafeByte(), Role.PowerUser.ToSafeByte(), Level.High.ToSafeByte(), "7".ToSafeByte() });
            Assert.Equal(2.5m, "2.5".ToSafeDecimal());
            Assert.Equal(0d, "x".ToSafeDouble());
            Assert.True("TRUE".ToSafeBool());
            // Only the word parses: "TRUE" is true whatever its case, but "1" is false.
            Assert.False("1".ToSafeBool());
            Assert.False(((bool?)null).ToSafeBool());
            Assert.Equal(new DateTime(2020, 1, 2), "2020-01-02".ToSafeDate());
            // An unparsable date gives EmptyDate, and DateTime.MinValue counts as empty too.
            Assert.Equal(StringExtensions.EmptyDate, "x".ToSafeDate());
            Assert.Equal(StringExtensions.EmptyDate, ((object)null).ToSafeDateTime());
            Assert.True(((DateTime?)null).IsEmptyDate());
            Assert.True(DateTime.MinValue.IsEmptyDate());
            Assert.False(DateTime.Today.IsEmptyDate());
        }

        [Fact]
        public void DisplayStringsForDatesFlagsAndNames()
        {
            Assert.Equal("Edv Grant Filter Name", "EdvGrantFilterName".ToFriendlyString());
            // HTMLPage is left whole, and the underscore becomes a space.
            Assert.Equal("HTMLPage first name", "HTMLPage first_name".ToFriendlyString());
            Assert.Equal("Ann Bob", "ann bob".ToProperCase());
            Assert.Equal(new DateTime(2020, 1, 2).ToShortDateString(), "2020-01-02".ToDateString());
            Assert.Equal("", DateTime.MinValue.ToDateString());
            // 0.256 times 100 rounds to 26, followed by a space and '%'.
            Assert.Equal("26 %", 0.256m.ToPercentString());
            Assert.Equal("0 %", ((object)null).ToPercentString());
            // Quarters 1 to 4 get ordinals; 5 is out of range and gives "".
            Assert.Equal(new[] { "1st", "3rd", "" }, new[] { ((byte)1).ToQuarterString(), ((byte)3).ToQuarterString(), ((byte)5).ToQuarterString() });
            Assert.Equal("Y", ((bool?)true).ToYNString());
            Assert.Equal('N', ((bool?)null).ToYNChar());
            Assert.True(1.ToBoolean());
            // Only 1 is true: 2 gives false, and so does null.
            Assert.False(((int?)2).ToBoolean());
            Assert.False(((byte?)null).ToBoolean());
        }

        [Fact]
        public void ByteToBooleanMatchesToSafeByte()
        {
            Assert.True(((byte)1).ToBoolean());
            Assert.False(((byte)0).ToBoolean());
        }

        [Fact]
        public void ObjectHelpersCloneListAndDispose()
        {
            var ann = new Person { Name = "Ann", Address = new Address { City = "Oslo" } };
            // The clone is deep: Address is copied, not shared.
            var clone = (Person)ann.Clone();
            Assert.NotSame(ann.Address, clone.Address);
            Assert.Equal("Oslo", clone.Address.City);
            Assert.Empty(((IEnumerable<int>)null).ToSafeList());
            var stream = new MemoryStream();
            Assert.Same(stream, stream.AsDisposable());
            // A type that isn't IDisposable makes the cast throw.
            Assert.Throws<InvalidCastException>(() => ann.AsDisposable());
            var page = new PagedList<Person>();
            // An empty page gives null rather than throwing.
            Assert.Null(page.FirstOrDefault());
            page.Add(ann);
            Assert.Same(ann, page.FirstOrDefault());
        }

        [Fact]
        public void CollectionsFindItemsAndCopyToArrays()
        {
            var list = new List<int> { 1, 2, 3 };
            Assert.True(list.ContainsAny(new[] { 9, 2 }));
            Assert.False(list.ContainsAny(new int[0]));
            Assert.True(list.ContainsAll(new[] { 3, 1 }));
            Assert.False(list.ContainsAll(new[] { 1, 9 }));
            // With no candidates, ContainsAll is false just like ContainsAny, not true.
            Assert.False(list.ContainsAll(new int[0]));
            Assert.Equal(new[] { 1, 2, 3 }, ((ICollection<int>)list).ToArray());
            Assert.Equal(new[] { "a", "b" }, new ArrayList { "a", "b" }.ToArray<string>());
            Assert.Equal(new[] { "1", "2", "3" }, list.ToArray<int, string>(i => i.ToString()));
        }

        [Fact]
        public void XmlAndFilesRoundTrip()
        {
            var person = new Person { Name = "Ann", Address = new Address { City = "Oslo" } };
            var copy = (Person)new Person().FromXml(person.ToXml());
            Assert.Equal("Oslo", copy.Address.City);
            var file = Path.GetTempFileName();
            person.ToXml().ToFile(file);
            Assert.Equal(person.ToXml(), file.FromFile());
            // The data contract XML's root element is named after the type.
            Assert.StartsWith("<PagingOptions", new PagingOptions().ToDataContractXml());
        }

        class Faulty
        {
            /// <summary>
            /// Throws on read, so that the printer meets a getter that fails.
            /// </summary>
            public Address Address { get { throw new InvalidOperationException(); } }
            public string Name { get { return "Ann"; } }
        }

        [Fact]
        public void PrintObjectGraphWritesEachLeafToDebug()
        {
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            // The listener captures Debug output so the lines can be compared; finally removes it,
            // even when printing throws.
            Debug.Listeners.Add(listener);
            try
            {
                new Person { Name = "Ann", Age = 42, Role = Role.PowerUser, Address = new Address { City = "Oslo" } }.PrintObjectGraph();
                // A default Person prints NULL for a null string, 0 for Age and Admin for Role,
                // and still prints an Address.City line for a null Address.
                new Person().PrintObjectGraph();
                ((object)null).PrintObjectGraph();
                // A getter that throws drops only its own branch.
                new Faulty().PrintObjectGraph();
            }
            finally
            {
                Debug.Listeners.Remove(listener);
            }
            // RemoveEmptyEntries drops any blank lines between entries.
            var lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Four lines for each Person, NULL for the null object, and only Name=Ann for Faulty,
            // since its throwing Address branch is dropped.
            Assert.Equal(new[] { "Name=Ann", "Age=42", "Role=PowerUser", "Address.City=Oslo", "Name=NULL", "Age=0", "Role=Admin", "Address.City=NULL", "NULL", "Name=Ann" }, lines);
        }

        [Fact]
        public void EnumParserTakesNamesAndNonZeroNumbers()
        {
            var role = Role.Admin;
            Assert.True(EnumParser.EnumTryParse("PowerUser", ref role));
            Assert.Equal(Role.PowerUser, role);
            // Reset, so that the next success shows the parse itself set the value.
            role = Role.Admin;
            Assert.True(EnumParser.EnumTryParse("1", ref role));
            Assert.Equal(Role.PowerUser, role);
            // Zero is refused even though it is a number, and names must match case exactly.
            Assert.False(EnumParser.EnumTryParse("0", ref role));
            Assert.False(EnumParser.EnumTryParse("poweruser", ref role));
        }

        [Fact]
        public void HttpContextHelperKeepsOneValuePerTypeForTheRequest()
        {
            var ann = new Person();
            HttpContextHelper.Add<Person>(ann);
            // With no HttpContext.Current, Add keeps nothing.
            Assert.False(HttpContextHelper.Contains<Person>());
            // A minimal request gives the helper a per-request store to write to.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            try
            {
                HttpContextHelper.Add<Person>(ann);
                Assert.True(HttpContextHelper.Contains<Person>());
                Assert.Same(ann, HttpContextHelper.Get<Person>());
                // A type never added gives null.
                Assert.Null(HttpContextHelper.Get<Address>());
                // A second value of the same type throws, so each type holds one value per
                // request.
                Assert.Throws<ArgumentException>(() => HttpContextHelper.Add<Person>(ann));
            }
            finally
            {
                // Cleared so that later tests run without a request.
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void TextEncoderRoundTripsUtf8()
        {
            Assert.Equal("TmFtZQ==", TextEncoder.Base64Encode("Name"));
            // Non-ASCII text survives the UTF-8 round trip.
            Assert.Equal("Zoë, Åse", TextEncoder.Base64Decode(TextEncoder.Base64Encode("Zoë, Åse")));
            // '*' isn't Base64, so decoding throws.
            Assert.Throws<FormatException>(() => TextEncoder.Base64Decode("*"));
        }
    }
}
