// Stand-in for a browser engine: the one Mono's WinForms WebBrowser loads when MONO_BROWSER_ENGINE=webkit
// (assembly mono-webkit). It reads pages with HtmlAgilityPack and answers the DOM calls WinForms makes;
// it draws nothing and runs no script.
using System;
using System.IO;
using System.Net;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// The engine: loads a page into a <see cref="Document"/> and raises the load events on the message
    /// loop of the thread that owns its window, so the caller pumps (Application.DoEvents) as on Windows.
    /// </summary>
    public class WebBrowser : IWebBrowser, INavigation
    {
        private Document document;
        private IntPtr window;

        public bool Load(IntPtr handle, int width, int height)
        {
            window = handle;
            document = new Document(Document.Parse("<html><head></head><body></body></html>"), "about:blank", this);
            return true;
        }

        public void Shutdown() => document = null;
        public bool Initialized => document != null;
        IDocument IWebBrowser.Document => document;
        public INavigation Navigation => this;

        public void Go(string url) => Go(url, LoadFlags.None);

        public void Go(string url, LoadFlags flags)
        {
            // WinForms turns every event's URI back into a Uri, so a plain path becomes a file URI.
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                uri = new Uri(Path.GetFullPath(url));
            }
            Open(uri.AbsoluteUri, () =>
            {
                if (uri.Scheme == "about")
                {
                    return Document.Parse("");
                }
                using (var client = new WebClient())
                using (var stream = client.OpenRead(uri))
                {
                    return Document.Parse(stream);
                }
            });
        }

        public void Render(byte[] data) => Open("about:blank", () => Document.Parse(new MemoryStream(data)));
        public void Render(string html) => Open("about:blank", () => Document.Parse(html));
        public void Render(string html, string uri, string contentType) => Render(html);

        /// <summary>
        /// Starts a load and posts the rest to the caller's message loop: committed, parsed, finished. A
        /// page that cannot be read loads as an empty one, as a browser shows its error page.
        /// </summary>
        internal void Open(string url, Func<HtmlAgilityPack.HtmlDocument> parse)
        {
            var started = new LoadStartedEventArgs(url, "");
            LoadStarted?.Invoke(this, started);
            if (started.Cancel)
            {
                return;
            }
            SendOrPostCallback load = _ =>
            {
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
                HtmlAgilityPack.HtmlDocument html;
                try
                {
                    html = parse();
                }
                catch (System.Exception e) when (e is IOException || e is WebException || e is UnauthorizedAccessException)
                {
                    html = Document.Parse("");
                }
                document = new Document(html, url, this);
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(1, 1));
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
            };
            // The loop of the thread that made the browser's window: WinForms' own synchronization
            // context posts to whichever thread first made one, which may not be the browser's.
            var control = System.Windows.Forms.Control.FromHandle(window);
            if (control != null)
            {
                control.BeginInvoke(load, new object[] { null });
            }
            else
            {
                load(null);
            }
        }

        // Called by WinForms, with nothing to do for an engine that draws nothing.
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }

        // Not called on the load-and-read path.
        public void ExecuteScript(string script) => throw new NotSupportedException();
        public IWindow Window => null;
        public bool Offline { get; set; }
        public bool Back() => false;
        public bool Forward() => false;
        public void Home() => throw new NotSupportedException();
        public void Reload() => Go(document.Url);
        public void Reload(ReloadOption option) => Reload();
        public void Stop() { }
        public void Go(int index) => throw new NotSupportedException();
        public void Go(int index, bool relative) => throw new NotSupportedException();
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;

        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
    }
}
