// Stand-in for the Internet Explorer engine that Mono lacks: loads a local HTML file with
// HtmlAgilityPack and answers element look-ups. It draws nothing.
using System;
using System.Windows.Forms;

namespace TorveRex
{
    public class WebBrowser : Control
    {
        private Uri url;

        public HtmlDocument Document { get; private set; }

        public WebBrowserReadyState ReadyState { get; private set; }

        public Uri Url
        {
            get { return url; }
            // Unlike the WinForms WebBrowser, which navigates asynchronously, this setter loads
            // the local file at once and reports Complete before it returns.
            set
            {
                url = value;
                var doc = new HtmlAgilityPack.HtmlDocument();
                doc.Load(value.LocalPath);
                Document = new HtmlDocument(doc);
                ReadyState = WebBrowserReadyState.Complete;
            }
        }
    }

    public class HtmlDocument
    {
        private HtmlAgilityPack.HtmlDocument doc;

        public HtmlDocument(HtmlAgilityPack.HtmlDocument doc)
        {
            this.doc = doc;
        }

        public HtmlElement GetElementById(string id)
        {
            var node = doc.GetElementbyId(id);
            return node == null ? null : new HtmlElement(node);
        }
    }

    public class HtmlElement
    {
        private HtmlAgilityPack.HtmlNode node;

        public HtmlElement(HtmlAgilityPack.HtmlNode node)
        {
            this.node = node;
        }

        public string GetAttribute(string name)
        {
            return HtmlAgilityPack.HtmlEntity.DeEntitize(node.GetAttributeValue(name, ""));
        }

        public string InnerText
        {
            get { return HtmlAgilityPack.HtmlEntity.DeEntitize(node.InnerText); }
        }
    }
}
