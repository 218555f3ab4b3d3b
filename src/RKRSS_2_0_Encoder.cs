/*
 * Writes an RKDocument to an RSS 2.0 file. WriteToFile first rebuilds a fresh XML tree through
 * CreateDomTree, which creates the rss root, the channel and the fixed channel elements and keeps
 * references to them in fields. It then fills the site fields, optionally sorts a copy of the
 * articles newest first, appends one item per article through AddArticle, and saves the tree as
 * indented UTF-8. CreateDomTree must run before AddArticle, since AddArticle appends to the
 * channel element that CreateDomTree stored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace HistoryEditor {
    /// <summary>
    /// RSS2.0ファイル出力
    /// </summary>
    public class RKRSS_2_0_Encoder {
        /// <summary>
        /// 降順エクスポートフラグ
        /// </summary>
        private bool _exportDateDescendingOrder = true;
        /// <summary>
        /// 降順エクスポートフラグ
        /// </summary>
        public bool ExportDateDescendingOrder {
            get { return _exportDateDescendingOrder; }
            set { _exportDateDescendingOrder = value; }
        }

        /// <summary>
        /// ドキュメント
        /// </summary>
        private XmlDocument _domDocument;

        /// <summary>
        /// Set by CreateDomTree on each write and used afterwards by WriteToFile and AddArticle;
        /// they point into the current _domDocument.
        /// </summary>
        private XmlElement _rootElement;
        private XmlElement _channelElement;
        private XmlElement _titleElement;
        private XmlElement _linkElement;
        private XmlElement _descriptionElement;
        private XmlElement _languageElement;
        private XmlElement _pubDateElement;
        private XmlElement _lastBuildDateElement;
        private XmlElement _docsElement;

        /// <summary>
        /// DOMツリーを作成する
        /// (初期化用のRSS部分)
        /// </summary>
        private void CreateDomTree() {
            // Each call discards the previous tree, so repeated writes with the same encoder do
            // not pile up items.
            _domDocument = new XmlDocument();
            XmlDeclaration declaration = _domDocument.CreateXmlDeclaration("1.0", null, null);
            _domDocument.AppendChild(declaration);

            // <rss>
            _rootElement = _domDocument.CreateElement(RKRSS_2_0.RSS);
            _rootElement.SetAttribute("version", "2.0");
            _domDocument.AppendChild(_rootElement);

            // <channel>
            _channelElement = _domDocument.CreateElement(RKRSS_2_0.CHANNEL);
            _rootElement.AppendChild(_channelElement);

            // <title>
            _titleElement = _domDocument.CreateElement(RKRSS_2_0.TITLE);
            _channelElement.AppendChild(_titleElement);

            //<link>
            _linkElement = _domDocument.CreateElement(RKRSS_2_0.LINK);
            _channelElement.AppendChild(_linkElement);

            // <description>
            _descriptionElement = _domDocument.CreateElement(RKRSS_2_0.DESCRIPTION);
            _channelElement.AppendChild(_descriptionElement);


            // <language>
            _languageElement = _domDocument.CreateElement(RKRSS_2_0.LANGUAGE);
            // The language is fixed to ja whatever the document contains.
            _languageElement.InnerText = "ja";
            _channelElement.AppendChild(_languageElement);

            // <pubDate>
            _pubDateElement = _domDocument.CreateElement(RKRSS_2_0.PUBDATE);
            _channelElement.AppendChild(_pubDateElement);
            // Both pubDate and lastBuildDate are the moment of writing, formatted with a null
            // zone, which makes GetRFC822DateTimeString append the machine's current offset.
            XmlText dateInfo = _domDocument.CreateTextNode(RKRSS_2_0.GetRFC822DateTimeString(DateTime.Now, null));
            _pubDateElement.AppendChild(dateInfo);


            // <lastBuildDate>
            _lastBuildDateElement = _domDocument.CreateElement(RKRSS_2_0.LASTBUILDDATE);
            _channelElement.AppendChild(_lastBuildDateElement);
            dateInfo = _domDocument.CreateTextNode(RKRSS_2_0.GetRFC822DateTimeString(DateTime.Now, null));
            _lastBuildDateElement.AppendChild(dateInfo);


            // <docs>
            _docsElement = _domDocument.CreateElement(RKRSS_2_0.DOCS);
            _channelElement.AppendChild(_docsElement);
            XmlText url = _domDocument.CreateTextNode("http://blogs.law.harvard.edu/tech/rss/");
            _docsElement.AppendChild(url);

        }

        /// <summary>
        /// RSSファイルを出力する
        /// </summary>
        /// <param name="doc">出力するデータ</param>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>成功:true 失敗:false</returns>
        public bool WriteToFile(RKDocument doc, string filePath) {
            bool result = false;


            try {
                // DOMツリーを作成
                this.CreateDomTree();

                // サイト情報
                _titleElement.InnerText = doc.WebSiteInfo.WebSiteName;
                _linkElement.InnerText = doc.WebSiteInfo.WebSiteURL;
                _descriptionElement.InnerText = doc.WebSiteInfo.SiteDescription;

                // Sorting a copy leaves the caller's ArticleList order unchanged.
                List<RKArticle> articleList = new List<RKArticle>(doc.ArticleList);
                if (this.ExportDateDescendingOrder)
                {
                    // 記事リストを日時の降順でソートする
                    articleList.Sort(delegate(RKArticle left, RKArticle right) {
                        // Comparing right to left puts later dates first. Only the DateTime values
                        // are compared and ArticleTimeZone is ignored; List.Sort is unstable, so
                        // articles with equal times may come out in any order.
                        return right.ArticleDateTime.CompareTo(left.ArticleDateTime);
                    });
                }

                for (int i = 0; i < articleList.Count; i++)
                {
                    // 記事情報を追加する
                    this.AddArticle(articleList[i]);
                }

                // Encoding.UTF8 writes a byte-order mark at the start of the file, and Indented
                // formatting puts each element on its own line.
                XmlTextWriter textWriter = new XmlTextWriter(filePath, Encoding.UTF8);
                textWriter.Formatting = Formatting.Indented;
                _domDocument.Save(textWriter);
                textWriter.Close();

                // result becomes true only after the file has been saved and closed. Any exception
                // on the way, such as from an unwritable path, leaves it false.
                result = true;
            }
            catch (Exception) {
            }
            return result;
        }

        /// <summary>
        /// 記事を追加する
        /// </summary>
        /// <param name="article">記事</param>
        private void AddArticle(RKArticle article) {
            // <item>
            XmlElement itemElement = _domDocument.CreateElement(RKRSS_2_0.ITEM);
            // Items are appended after the fixed channel elements, in the order AddArticle is
            // called.
            _channelElement.AppendChild(itemElement);

            // <title>
            XmlElement titleElement = _domDocument.CreateElement(RKRSS_2_0.TITLE);
            titleElement.InnerText =  article.Title;
            itemElement.AppendChild(titleElement);

            // <link>
            XmlElement linkElement = _domDocument.CreateElement(RKRSS_2_0.LINK);
            linkElement.InnerText = article.ArticleURL;
            itemElement.AppendChild(linkElement);

            // <description>
            XmlElement descriptionElement = _domDocument.CreateElement(RKRSS_2_0.DESCRIPTION);
            descriptionElement.InnerText = article.Description;
            itemElement.AppendChild(descriptionElement);

            // <pubDate>
            XmlElement dateElement = _domDocument.CreateElement(RKRSS_2_0.PUBDATE);
            // The item date uses the article's own offset, so 09:00 becomes +0900; a null offset
            // gets the machine's current offset instead.
            dateElement.InnerText = RKRSS_2_0.GetRFC822DateTimeString(article.ArticleDateTime, article.ArticleTimeZone);

            itemElement.AppendChild(dateElement);

        }
    }
}
