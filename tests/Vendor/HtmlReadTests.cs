using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BraveNo.Utilities.HtmlUtils;
using Xunit;

namespace Tests.Vendor
{
    [Collection("WinForms")]
    public class HtmlReadTests
    {
        [Fact]
        public void A_saved_report_is_read_into_a_document_with_its_table_cells()
        {
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            string path = Path.Combine(Path.GetTempPath(), "vendor-report-" + Guid.NewGuid() + ".html");
            File.WriteAllText(path, "<html><body><table><tr><td>Clash1<td>Duct</table></body></html>");
            var context = SynchronizationContext.Current;
            try
            {
                // As on the host's UI thread: the browser's load events come through the WinForms loop, not the test runner's.
                SynchronizationContext.SetSynchronizationContext(null);
                HtmlDocument document = HtmlReadUtils.GetHtmlDocument(path);

                Assert.Equal(new[] { "Clash1", "Duct" }, document.GetElementsByTagName("TD").Cast<HtmlElement>().Select(x => x.InnerText));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                File.Delete(path);
            }
        }
    }
}
