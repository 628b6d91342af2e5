/*
 * Adapts the HTML-reading utility to the value-provider interface. Provide takes a full file path
 * and returns the HtmlDocument that HtmlReadUtils.GetHtmlDocument builds from that file.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Utilities.HtmlUtils;
using System.Windows.Forms;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader
{
    /// <summary>
    /// HtmlDocument возвращает DocumentReader
    /// </summary>
    public class HtmlDocumentProvider : IValueProvider<string, HtmlDocument>
    {
        /// <inheritdoc />
        public HtmlDocument Provide(string fullFilePath)
        {
            return HtmlReadUtils.GetHtmlDocument(fullFilePath);
        }
    }
}
