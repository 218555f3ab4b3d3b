/*
 * Reads an RSS 2.0 file into an RKDocument. After loading, the root must be rss; the channel's
 * title, link and description fill the site info, and each channel item becomes an article in file
 * order, with pubDate parsed by RKRSS_2_0.GetDateTimeFromRFC822DateTimeString.
 */
using System;
using System.Xml;

namespace HistoryEditor {
    /// <summary>
    /// RSSファイル解析
    /// </summary>
    public class RKRSS_2_0_Decoder {
        /// <summary>
        /// RSSファイルからデータを読み込む
        /// </summary>
        /// <param name="fileName">ファイルパス</param>
        /// <returns>読み込んだドキュメント:成功 null:失敗</returns>
        public RKDocument ReadFromFile(string fileName) {
            RKDocument result = null;
            try {
                XmlDocument doc = new XmlDocument();
                // Without a resolver, Load does not fetch external DTDs or entities named in the
                // file.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlElement root = doc.DocumentElement;
                // Any other root name leaves result null, and the comparison is exact and
                // case-sensitive.
                if (root.Name == RKRSS_2_0.RSS) {
                    result = new RKDocument();

                    // サイト情報を探す
                    XmlNode siteInfoNode;
                    // SelectSingleNode with an absolute path returns the first match in document
                    // order.
                    siteInfoNode = doc.SelectSingleNode("/rss/channel/title");
                    if (siteInfoNode != null) {
                        result.WebSiteInfo.WebSiteName = siteInfoNode.InnerText;
                    }
                    siteInfoNode = doc.SelectSingleNode("/rss/channel/link");
                    if (siteInfoNode != null) {
                        result.WebSiteInfo.WebSiteURL = siteInfoNode.InnerText;
                    }
                    siteInfoNode = doc.SelectSingleNode("/rss/channel/description");
                    if (siteInfoNode != null) {
                        result.WebSiteInfo.SiteDescription = siteInfoNode.InnerText;
                    }

                    // 記事を探す
                    XmlNodeList itemNodeArray;
                    itemNodeArray = doc.SelectNodes("/rss/channel/item");
                    foreach (XmlNode itemNode in itemNodeArray) {
                        RKArticle article = this.CreateArticleFromItemNode(itemNode);
                        if (article != null) {
                            result.ArticleList.Add(article);
                        }
                    }
                }
            }
            catch (Exception) {
            }
            // A failure in Load, or before the root check, leaves result null. The catch swallows
            // the exception, so callers see only a null return.
            return result;
        }

        private RKArticle CreateArticleFromItemNode(XmlNode itemNode) {
            // <title>
            XmlNode titleNode= itemNode.SelectSingleNode("title");
            // <link>
            XmlNode linkNode = itemNode.SelectSingleNode("link");
            // <description>
            XmlNode descriptionNode = itemNode.SelectSingleNode("description");
            // <pubDate>
            XmlNode dateNode = itemNode.SelectSingleNode("pubDate");


            // An article is created for every item, even one with none of these children, and it
            // starts with the constructor's current time and local offset.
            RKArticle article = new RKArticle();
            if (titleNode != null) {
                article.Title = titleNode.InnerText;
            }
            if (linkNode != null) {
                article.ArticleURL = linkNode.InnerText;
            }
            if (descriptionNode != null) {
                article.Description = descriptionNode.InnerText;
            }
            if (dateNode != null) {
                // dt is replaced only when parsing succeeds; on failure the article keeps the
                // constructor's current time and local offset.
                DateTime dt = DateTime.Now;
                string timeZone = null;
                if (RKRSS_2_0.GetDateTimeFromRFC822DateTimeString(ref dt, ref timeZone, dateNode.InnerText)) {
                    article.ArticleDateTime = dt;
                    // A pubDate without a zone field gives a null zone, and this check keeps the
                    // local offset the constructor set.
                    if (timeZone != null) {
                        article.ArticleTimeZone = timeZone;
                    }
                }

            }
            return article;
        }
    }
}
