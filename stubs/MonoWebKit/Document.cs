// Stand-in for a browser engine's document (see WebBrowser.cs): an HtmlAgilityPack tree with the
// elements a browser implies (HTML, BODY, TBODY) added.
using System;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>A loaded page.</summary>
    public class Document : Node, IDocument
    {
        internal readonly WebBrowser Browser;

        internal Document(HtmlAgilityPack.HtmlDocument html, string url, WebBrowser browser) : base(html.DocumentNode, null)
        {
            Url = url;
            Browser = browser;
        }

        public string Url { get; }
        public IElement DocumentElement => new Element(Html.Element("html"), this);
        public IElement Body => new Element(Html.Element("html").Element("body"), this);
        public IElementCollection GetElementsByTagName(string name) => ElementCollection.ByTag(Html, name, this);

        public IElement GetElementById(string id)
        {
            var found = Html.Descendants().FirstOrDefault(n => n.NodeType == HtmlNodeType.Element && n.GetAttributeValue("id", null) == id);
            return found == null ? null : new Element(found, this);
        }

        public string Title
        {
            get
            {
                var title = Html.Descendants("title").FirstOrDefault();
                return title == null ? "" : Element.Text(title) ?? "";
            }
            set => throw new NotSupportedException();
        }

        internal static HtmlAgilityPack.HtmlDocument Parse(string text) => Parse(html => html.LoadHtml(text));

        /// <summary>Reads a page, its encoding taken from a byte-order mark or its meta charset.</summary>
        internal static HtmlAgilityPack.HtmlDocument Parse(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return Parse(html =>
            {
                bytes.Position = 0;
                var declared = html.DetectEncoding(bytes, true);
                bytes.Position = 0;
                html.Load(bytes, declared ?? Encoding.UTF8, true);
            });
        }

        private static HtmlAgilityPack.HtmlDocument Parse(Action<HtmlAgilityPack.HtmlDocument> load)
        {
            var html = new HtmlAgilityPack.HtmlDocument();
            load(html);
            var root = html.DocumentNode;
            if (root.Element("html") == null)
            {
                Wrap(root, "html", n => n.NodeType != HtmlNodeType.Comment);
            }
            if (root.Element("html").Element("body") == null)
            {
                Wrap(root.Element("html"), "body", n => n.Name != "head");
            }
            // Rows written straight in a table sit in an implied TBODY, as a browser builds it.
            foreach (var table in root.Descendants("table").ToList())
            {
                HtmlNode body = null;
                foreach (var child in table.ChildNodes.ToList())
                {
                    if (child.Name == "tr")
                    {
                        if (body == null)
                        {
                            body = table.InsertBefore(html.CreateElement("tbody"), child);
                        }
                        body.AppendChild(table.RemoveChild(child));
                    }
                    else if (child.NodeType == HtmlNodeType.Element)
                    {
                        body = null;
                    }
                }
            }
            return html;
        }

        /// <summary>Moves the children that match into a new element of the given name.</summary>
        private static void Wrap(HtmlNode parent, string name, Func<HtmlNode, bool> moves)
        {
            var wrapper = parent.OwnerDocument.CreateElement(name);
            foreach (var child in parent.ChildNodes.Where(moves).ToList())
            {
                wrapper.AppendChild(parent.RemoveChild(child));
            }
            parent.AppendChild(wrapper);
        }

        // Not called on the load-and-read path.
        public IAttribute CreateAttribute(string name) => throw new NotSupportedException();
        public IElement CreateElement(string tagName) => throw new NotSupportedException();
        public IElement GetElement(int x, int y) => null;
        public void Write(string text) => throw new NotSupportedException();
        public string InvokeScript(string script) => throw new NotSupportedException();
        public IElement Active => null;
        public string ActiveLinkColor { get => null; set => throw new NotSupportedException(); }
        public IElementCollection Anchors => null;
        public IElementCollection Applets => null;
        public string Background { get => null; set => throw new NotSupportedException(); }
        public string BackColor { get => null; set => throw new NotSupportedException(); }
        public string Charset { get => null; set => throw new NotSupportedException(); }
        public string Cookie { get => null; set => throw new NotSupportedException(); }
        public IDocumentType DocType => null;
        public string Domain => null;
        public string ForeColor { get => null; set => throw new NotSupportedException(); }
        public IElementCollection Forms => null;
        public IElementCollection Images => null;
        public IDOMImplementation Implementation => null;
        public string LinkColor { get => null; set => throw new NotSupportedException(); }
        public IElementCollection Links => null;
        public IStylesheetList Stylesheets => null;
        public string VisitedLinkColor { get => null; set => throw new NotSupportedException(); }
        public IWindow Window => null;
        public event EventHandler LoadStopped;
    }
}
