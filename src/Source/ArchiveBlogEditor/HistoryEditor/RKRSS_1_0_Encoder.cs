/*
 * Builds an RSS 1.0 (RDF) XML feed from an RKDocument and saves it to a file as indented UTF-8.
 * WriteToFile calls CreateDomTree to build a fresh skeleton, fills in the channel from the site
 * info, optionally sorts a copy of the articles newest first, and passes each article to
 * AddArticle. AddArticle shares a per-export URL set with the other methods: it adds an rdf:li to
 * the channel's rdf:Seq and an item under the root, and gives a repeated URL a random fragment.
 * GetW3CDateTimeString turns each article's date and zone text into W3C date-time text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace HistoryEditor
{
    public class RKRSS_1_0_Encoder
    {
        private XmlDocument _domDoc = null;
        private XmlElement _rootNode = null;
        private XmlElement _channelNode = null;
        private XmlElement _rdfSeqNode = null;
        /// <summary>
        /// Used as a set of rdf:resource URLs already written in the current export. The values are
        /// always empty strings, and CreateDomTree replaces the set.
        /// </summary>
        private Dictionary<string, string> _rdfResourceSet;
        /// <summary>
        /// Reset by every CreateDomTree call, so it only shows whether the most recent WriteToFile
        /// met a URL collision.
        /// </summary>
        private bool _duplicatedURLFound;
        /// <summary>
        /// True sorts by ArticleDateTime, newest first. False keeps the order of doc.ArticleList.
        /// </summary>
        private bool _exportDateDescendingOrder = true;

        public RKRSS_1_0_Encoder()
        {

        }

        public bool ExportDateDescendingOrder
        {
            get
            {
                return _exportDateDescendingOrder;
            }
            set
            {
                _exportDateDescendingOrder = value;
            }
        }

        public bool DuplicatedURLFound
        {
            get
            {
                return _duplicatedURLFound;
            }
        }

        /// <summary>
        /// Throws away any earlier document and state. The channel's title, link and description
        /// are created empty here; WriteToFile later finds them by tag name, so they must exist
        /// before it runs.
        /// </summary>
        private void CreateDomTree()
        {
            _duplicatedURLFound = false;
            _rdfResourceSet = new Dictionary<string, string>();
            _domDoc = new XmlDocument();
            // UTF-8としてXML宣言を追加
            string defaultNameSpace = @"http://purl.org/rss/1.0/";
            XmlDeclaration xmldecl;
            // The declaration node has no encoding or standalone value. The bytes on disk are
            // UTF-8 because of the writer set up in WriteToFile.
            xmldecl = _domDoc.CreateXmlDeclaration("1.0", null, null);
            _domDoc.AppendChild(xmldecl);

            // createElementで生成されるエレメントはset***でNameSpace等が不正値になる為
            // 各々生成元の適切ドキュメントで生成させる必要がある
            // ルート ドキュメントエレメントを生成する
            _rootNode = _domDoc.CreateElement("rdf", "RDF",
                @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            _domDoc.AppendChild(_rootNode);
            // The namespace declarations are set as plain attributes on the root, so the rdf and
            // dc prefixes are declared once for every descendant.
            _rootNode.SetAttribute("xmlns", defaultNameSpace);
            _rootNode.SetAttribute("xmlns:rdf", @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            _rootNode.SetAttribute("xml:lang", "ja");
            _rootNode.SetAttribute("xmlns:dc", @"http://purl.org/dc/elements/1.1/");

            // channel
            _channelNode = _domDoc.CreateElement("channel", defaultNameSpace);
            _rootNode.AppendChild(_channelNode);

            XmlElement tmpNode = _domDoc.CreateElement("title", defaultNameSpace);
            _channelNode.AppendChild(tmpNode);
            tmpNode = _domDoc.CreateElement("link", defaultNameSpace);
            _channelNode.AppendChild(tmpNode);
            tmpNode = _domDoc.CreateElement("description", defaultNameSpace);
            _channelNode.AppendChild(tmpNode);
            XmlElement itemsNode = _domDoc.CreateElement("items", defaultNameSpace);
            _channelNode.AppendChild(itemsNode);
            // Kept in a field so that AddArticle can append one rdf:li per article inside
            // channel/items.
            _rdfSeqNode = _domDoc.CreateElement("rdf", "Seq",
                @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            itemsNode.AppendChild(_rdfSeqNode);
        }

        /// <summary>
        /// Returns true only if the whole tree was built and saved. Any exception, such as a file
        /// error or a null article URL, is swallowed and gives false.
        /// </summary>
        public bool WriteToFile(RKDocument doc, string filePath)
        {
            bool ret = false;

            try
            {
                CreateDomTree();

                // Channel
                _channelNode.GetElementsByTagName("title")[0].InnerText = doc.WebSiteInfo.WebSiteName;
                _channelNode.GetElementsByTagName("link")[0].InnerText = doc.WebSiteInfo.WebSiteURL;
                _channelNode.GetElementsByTagName("description")[0].InnerText = doc.WebSiteInfo.SiteDescription;
                XmlAttribute rdfAboutForChannel = _domDoc.CreateAttribute(
                    "rdf", "about", @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                rdfAboutForChannel.Value = doc.WebSiteInfo.FileURL;
                _channelNode.SetAttributeNode(rdfAboutForChannel);

                // Article
                List<RKArticle> sortedArticleList = new List<RKArticle>(doc.ArticleList);
                if (ExportDateDescendingOrder)
                {
                    // 降順にソートする
                    sortedArticleList.Sort(
                        delegate(RKArticle left, RKArticle right)
                        {
                            // Comparing right with left reverses the order, so 2007-12-10 sorts
                            // ahead of 2007-12-09. List.Sort is not stable, so articles with equal
                            // times may come out in any order.
                            return right.ArticleDateTime.CompareTo(left.ArticleDateTime);
                        }
                    );
                }
                foreach (RKArticle article in sortedArticleList)
                {
                    AddArticle(article);
                }

                XmlTextWriter writer = new XmlTextWriter(filePath, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Namespaces = true;
                _domDoc.Save(writer);
                writer.Close();

                ret = true;
            }
            catch (Exception)
            {
            }
            return (ret);
        }

        /// <summary>
        /// An article with an empty URL is skipped entirely: it gets neither an rdf:li nor an item.
        /// </summary>
        private void AddArticle(RKArticle article)
        {
            if (article.ArticleURL.Length <= 0)
            {
                return;
            }

            // rdf:Seqに登録する
            string rdfResourceURL = article.ArticleURL;
            // A URL that was already used gets a fragment, for example X becomes X#1234567. The
            // loop retries until the new value is not in the set either.
            if (_rdfResourceSet.ContainsKey(rdfResourceURL))
            {
                // 見つかった場合
                _duplicatedURLFound = true;
                // "#"を付けて重複を回避する
                Random rnd = new Random();
                string tmpURL;
                do
                {
                    tmpURL = article.ArticleURL + "#" + rnd.Next();
                }
                while (_rdfResourceSet.ContainsKey(tmpURL));
                rdfResourceURL = tmpURL;
            }
            // The final URL, including any suffix, is registered, so a later duplicate also avoids
            // the suffixed form.
            _rdfResourceSet[rdfResourceURL] = "";

            string defaultNameSpace = @"http://purl.org/rss/1.0/";

            // rdf:Seqに登録する
            XmlElement rdfLi = _domDoc.CreateElement("rdf", "li",
                @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            XmlAttribute resourceAttr = _domDoc.CreateAttribute("rdf", "resource",
                @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            resourceAttr.Value = rdfResourceURL;
            rdfLi.SetAttributeNode(resourceAttr);
            _rdfSeqNode.AppendChild(rdfLi);

            // item element
            XmlElement itemNode = _domDoc.CreateElement("item", defaultNameSpace);
            resourceAttr = _domDoc.CreateAttribute("rdf", "about",
                @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            resourceAttr.Value = rdfResourceURL;
            // The item's rdf:about matches the rdf:li's rdf:resource, which pairs the sequence
            // entry with its item. The link element below still holds the unsuffixed URL.
            itemNode.SetAttributeNode(resourceAttr);
            // Items are added after the channel as its siblings under the root, in sorted order.
            _rootNode.AppendChild(itemNode);

            XmlElement tmpNode;

            tmpNode = _domDoc.CreateElement("title", defaultNameSpace);
            tmpNode.InnerText = article.Title;
            itemNode.AppendChild(tmpNode);
            tmpNode = _domDoc.CreateElement("link", defaultNameSpace);
            tmpNode.InnerText = article.ArticleURL;
            itemNode.AppendChild(tmpNode);
            tmpNode = _domDoc.CreateElement("description", defaultNameSpace);
            tmpNode.InnerText = article.Description;
            itemNode.AppendChild(tmpNode);

            tmpNode = _domDoc.CreateElement("dc", "date",
                @"http://purl.org/dc/elements/1.1/");
            tmpNode.InnerText = GetW3CDateTimeString(article.ArticleDateTime, article.ArticleTimeZone);
            itemNode.AppendChild(tmpNode);

            // RK独自の要素は現状出力しない
        }

        /// W3CDTF形式のタイムゾーン書式の日時文字列を取得する
        /// 
        /// \param  dateTime    日時
        ///
        /// \param  timezoneString  タイムゾーン(日本時間またはGMT)
        /// 
        /// \return 日時文字列
        ///         e.g. 2007/12/10 11:50:00 -> 2007-12-10T11:50:00+09:00
        private string GetW3CDateTimeString(DateTime dateTime, string timezoneString)
        {
            // The year is not zero-padded, while the other parts are padded to two digits. For
            // example, 2007/12/10 11:50:00 gives 2007-12-10T11:50:00.
            string result =
                string.Format("{0}-{1}-{2}T{3}:{4}:{5}",
                    dateTime.Year,
                    dateTime.Month.ToString("D02"),
                    dateTime.Day.ToString("D02"),
                    dateTime.Hour.ToString("D02"),
                    dateTime.Minute.ToString("D02"),
                    dateTime.Second.ToString("D02")
                    );
            // A null zone adds no offset, so the text has no zone designator.
            if (null != timezoneString)
            {
                bool found = false;
                if (0 == timezoneString.CompareTo("GMT"))
                {
                    timezoneString = "UTC";
                }
                // GMT or UTC
                try
                {
                    // An unknown id throws, and control falls through to the colon parsing below.
                    // BaseUtcOffset is the standard offset with no daylight-saving adjustment.
                    // "UTC" gives +00:00.
                    TimeZoneInfo info = TimeZoneInfo.FindSystemTimeZoneById(timezoneString);
                    TimeSpan ts = info.BaseUtcOffset;
                    if (0 <= ts.Hours)
                    {
                        // A negative hour value gets its minus sign from the D2 formatting itself,
                        // so -5 is written as -05.
                        result += "+";
                    }
                    result += string.Format("{0}:{1}",
                        ts.Hours.ToString("D2"),
                        ts.Minutes.ToString("D2"));
                    found = true;
                }
                catch
                {
                }

                // +hh:mmもしくは-hh:mm形式の場合 1つ目のみ採用
                if (false == found)
                {
                    // Only the first two colon-separated parts are used, so "+09:00" and
                    // "+09:00:00" both add +09:00, and "-05:30" adds -05:30. Text with no colon
                    // adds nothing. A part that is not a number makes int.Parse throw, which makes
                    // WriteToFile return false.
                    string[] subStrArray = timezoneString.Split(':');
                    if (subStrArray.Length >= 2)
                    {
                        // 正負文字列を追加
                        if (0 <= int.Parse(subStrArray[0]))
                        {
                            result += "+";
                        }
                        result += string.Format("{0}:{1}",
                            int.Parse(subStrArray[0]).ToString("D2"),
                            int.Parse(subStrArray[1]).ToString("D2"));
                        found = true;
                    }
                }
            }
            return (result);
        }
    };
}
