// Stand-in for a browser engine's element list (see WebBrowser.cs); WinForms only enumerates it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>A list of elements of a loaded page, in document order.</summary>
    public class ElementCollection : ArrayList, IElementCollection
    {
        internal ElementCollection(IEnumerable<HtmlNode> nodes, Document owner)
        {
            foreach (var node in nodes)
            {
                Add(new Element(node, owner));
            }
        }

        /// <summary>The elements under <paramref name="root"/> with the tag name, any case; "*" for all.</summary>
        internal static ElementCollection ByTag(HtmlNode root, string name, Document owner) =>
            new ElementCollection(root.Descendants().Where(n => Node.IsElement(n) && (name == "*" || string.Equals(n.Name, name, System.StringComparison.OrdinalIgnoreCase))), owner);

        IElement IElementCollection.this[int index] { get => (IElement)this[index]; set => this[index] = value; }
        INode INodeList.this[int index] { get => (INode)this[index]; set => this[index] = value; }
    }
}
