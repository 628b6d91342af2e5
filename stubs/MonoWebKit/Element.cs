// Stand-in for a browser engine's element (see WebBrowser.cs), answering as the Windows engine does:
// upper-case tag names, "" for a missing attribute, InnerText with collapsed white space.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>An element of a loaded page.</summary>
    public class Element : Node, IElement
    {
        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "address", "article", "aside", "blockquote", "caption", "dd", "div", "dl", "dt", "fieldset", "figure", "footer",
            "form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "li", "main", "nav", "ol", "p", "pre", "section",
            "table", "tbody", "tfoot", "thead", "tr", "ul"
        };

        private static readonly HashSet<string> Hidden = new HashSet<string> { "head", "script", "style", "noscript", "template" };

        internal Element(HtmlNode html, Document owner) : base(html, owner)
        {
        }

        public string TagName => Html.Name.ToUpperInvariant();
        public IElementCollection Children => new ElementCollection(Html.ChildNodes.Where(IsElement), owner);
        public IElementCollection All => ElementCollection.ByTag(Html, "*", owner);
        public IElementCollection GetElementsByTagName(string name) => ElementCollection.ByTag(Html, name, owner);
        public bool HasAttribute(string name) => Html.Attributes.Contains(AttributeName(name));
        public string GetAttribute(string name) => HtmlEntity.DeEntitize(Html.GetAttributeValue(AttributeName(name), ""));

        public string InnerText
        {
            get => Text(Html);
            set => throw new NotSupportedException();
        }

        /// <summary>Setting the root's markup, as WinForms' DocumentText does, loads it as a new page.</summary>
        public string OuterHTML
        {
            get => Html.OuterHtml;
            set
            {
                if (Html.Name != "html")
                {
                    throw new NotSupportedException();
                }
                owner.Browser.Render(value);
            }
        }

        private static string AttributeName(string name) =>
            name == "className" ? "class" : name == "htmlFor" ? "for" : name.ToLowerInvariant();

        /// <summary>
        /// The rendered text: white space runs collapse to one space, block ends and BR give a line
        /// break, cells a tab; non-breaking spaces stay U+00A0. Null when there is no text, as on Windows.
        /// </summary>
        internal static string Text(HtmlNode node)
        {
            var text = new StringBuilder();
            string gap = null;
            AppendText(node, text, ref gap);
            return text.Length == 0 ? null : text.ToString();
        }

        private static void AppendText(HtmlNode node, StringBuilder text, ref string gap)
        {
            foreach (var child in node.ChildNodes)
            {
                if (child.NodeType == HtmlNodeType.Text)
                {
                    foreach (char c in HtmlEntity.DeEntitize(child.InnerText))
                    {
                        if (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f')
                        {
                            gap = gap ?? " ";
                        }
                        else
                        {
                            if (gap != null && text.Length > 0 && !(gap == " " && text[text.Length - 1] == '\n'))
                            {
                                text.Append(gap);
                            }
                            gap = null;
                            text.Append(c);
                        }
                    }
                }
                else if (IsElement(child) && !Hidden.Contains(child.Name))
                {
                    if (child.Name == "br")
                    {
                        text.Append("\r\n");
                        gap = null;
                        continue;
                    }
                    string around = Blocks.Contains(child.Name) ? "\r\n" : child.Name == "td" || child.Name == "th" ? "\t" : null;
                    if (around != null)
                    {
                        gap = gap == "\r\n" ? gap : around;
                    }
                    AppendText(child, text, ref gap);
                    if (around != null)
                    {
                        gap = gap == "\r\n" ? gap : around;
                    }
                }
            }
        }

        // Not called on the load-and-read path.
        public IElement AppendChild(IElement child) => throw new NotSupportedException();
        public void Blur() { }
        public void Focus() { }
        public void ScrollIntoView(bool alignWithTop) { }
        public void SetAttribute(string name, string value) => throw new NotSupportedException();
        public int ClientWidth => 0;
        public int ClientHeight => 0;
        public int ScrollHeight => 0;
        public int ScrollWidth => 0;
        public int ScrollLeft { get => 0; set { } }
        public int ScrollTop { get => 0; set { } }
        public int OffsetHeight => 0;
        public int OffsetWidth => 0;
        public int OffsetLeft => 0;
        public int OffsetTop => 0;
        public IElement OffsetParent => null;
        public string InnerHTML { get => Html.InnerHtml; set => throw new NotSupportedException(); }
        public string OuterText { get => InnerText; set => throw new NotSupportedException(); }
        public string Style { get => null; set => throw new NotSupportedException(); }
        public int TabIndex { get => 0; set => throw new NotSupportedException(); }
        public bool Disabled { get => false; set => throw new NotSupportedException(); }
        public Stream ContentStream => null;
    }
}
