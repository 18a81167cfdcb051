/*
 * Builds the add-in's Explorer ribbon XML and checks that its ids are exactly the RibbonConstants
 * field values. It also checks that every "on" or "get" attribute names a public ThisAddIn method.
 */
using System.Linq;
using System.Xml.Linq;
using Mitator.OutlookClient.AddIn;
using Mitator.OutlookClient.Common.Constants;
using Xunit;

namespace Mitator.OutlookClient.Tests
{
    public class RibbonTests
    {
        [Fact]
        public void RibbonNamesEachRibbonIdAndOnlyCallbacksOfTheAddIn()
        {
            var ribbon = XDocument.Parse(new ThisAddIn().GetCustomUI("Microsoft.Outlook.Explorer"));

            var ids = ribbon.Descendants().Select(e => (string)e.Attribute("id")).Where(id => id != null).OrderBy(id => id);
            // Both sequences are sorted so order is ignored, but duplicate ids still cause a
            // mismatch.
            var expected = typeof(RibbonConstants).GetFields().Select(f => (string)f.GetValue(null)).OrderBy(id => id);
            Assert.Equal(expected, ids);

            var callbacks = ribbon.Descendants().Attributes()
                .Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).Select(a => a.Value).ToList();
            Assert.NotEmpty(callbacks);
            Assert.All(callbacks, name => Assert.NotNull(typeof(ThisAddIn).GetMethod(name)));
        }
    }
}
