using System;
using System.IO;
using System.Linq;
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
            try
            {
                HtmlDocument document = HtmlReadUtils.GetHtmlDocument(path);

                Assert.Equal(new[] { "Clash1", "Duct" }, document.GetElementsByTagName("TD").Cast<HtmlElement>().Select(x => x.InnerText));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
