// Stand-in for a browser engine's DOM node (see WebBrowser.cs). WinForms casts FirstChild and Next to
// IElement, so only element nodes are handed out.
using System;
using System.Linq;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>A node of a loaded page; two wrappers of one node are equal.</summary>
    public abstract class Node : INode
    {
        internal readonly HtmlNode Html;
        protected readonly Document owner;

        protected Node(HtmlNode html, Document owner)
        {
            Html = html;
            this.owner = owner ?? (Document)this;
        }

        public IDocument Owner => owner;
        public INode Parent => Wrap(Html.ParentNode);
        public INode FirstChild => Wrap(Html.ChildNodes.FirstOrDefault(IsElement));
        public INode LastChild => Wrap(Html.ChildNodes.LastOrDefault(IsElement));
        public INode Next => Wrap(Sibling(n => n.NextSibling));
        public INode Previous => Wrap(Sibling(n => n.PreviousSibling));
        public INodeList ChildNodes => new ElementCollection(Html.ChildNodes.Where(IsElement), owner);
        public string LocalName => Html.Name;
        public NodeType Type => this is Document ? NodeType.Document : NodeType.Element;

        public override bool Equals(object other) => other is Node node && node.Html == Html;
        public override int GetHashCode() => Html.GetHashCode();

        internal static bool IsElement(HtmlNode node) => node.NodeType == HtmlNodeType.Element;

        private HtmlNode Sibling(Func<HtmlNode, HtmlNode> step)
        {
            var node = step(Html);
            while (node != null && !IsElement(node))
            {
                node = step(node);
            }
            return node;
        }

        private INode Wrap(HtmlNode node) => node == null || !IsElement(node) ? null : new Element(node, owner);

        // Not called on the load-and-read path.
        public IAttributeCollection Attributes => null;
        public string Value { get => null; set => throw new NotSupportedException(); }
        public IntPtr AccessibleObject => IntPtr.Zero;
        public INode InsertBefore(INode child, INode refChild) => throw new NotSupportedException();
        public INode ReplaceChild(INode child, INode oldChild) => throw new NotSupportedException();
        public INode RemoveChild(INode child) => throw new NotSupportedException();
        public INode AppendChild(INode child) => throw new NotSupportedException();
        public void FireEvent(string name) => throw new NotSupportedException();
        public void AttachEventHandler(string name, EventHandler handler) { }
        public void DetachEventHandler(string name, EventHandler handler) { }
        public void AttachEventHandler(string name, Delegate handler) { }
        public void DetachEventHandler(string name, Delegate handler) { }
        public event NodeEventHandler Click;
        public event NodeEventHandler DoubleClick;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseOver;
        public event NodeEventHandler MouseUp;
        public event NodeEventHandler OnFocus;
        public event NodeEventHandler OnBlur;
    }
}
