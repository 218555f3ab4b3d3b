/*
 * Reads an RSS 1.0 (RDF) file into an RKDocument. ReadFromFile loads the XML, takes site data from
 * the channel and walks the rdf:li entries of the channel's sequence in order, letting ReadArticle
 * find the item whose rdf:about equals each entry's rdf:resource. Dates in dc:date go through
 * GetDateTimeFromW3CDateTimeString, which splits the text by hand into a DateTime and a separate
 * offset string. Any exception along the way makes ReadFromFile return null rather than a partial
 * document.
 */
using System;
using System.Xml;

namespace HistoryEditor
{
    /// <summary>
    /// RSSファイル解析
    /// </summary>
    public class RKRSS_1_0_Decoder
    {
        /// <summary>
        /// RSSファイルからデータを読み込む
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>読み込んだドキュメント:成功 null:失敗</returns>
        public RKDocument ReadFromFile(string filePath)
        {
            RKDocument doc = null;

            try
            {
                XmlDocument domDoc = new XmlDocument();
                // Without a resolver, Load does not fetch external DTDs or entities referenced by
                // the file.
                domDoc.XmlResolver = null;
                // ファイルを読み込む
                domDoc.Load(filePath);
                XmlElement root = domDoc.DocumentElement;

                // ルートが<rdf:RDF>じゃない場合は、形式が異なるので解析しない
                if (root.Name != "rdf:RDF")
                {
                    // Element names are compared by qualified name, so the file must use the rdf
                    // prefix literally. A different prefix bound to the same namespace is rejected
                    // here and not matched by the lookups below.
                    return null;
                }

                // channelノード探索
                XmlElement channelNode = (XmlElement)root.GetElementsByTagName("channel")[0];
                // itemsノード(子供に<rdf:li>がいる)、itemノードを探索
                XmlElement itemsNode = null;
                XmlElement rdfSeqNode = null;
                // GetElementsByTagName searches all descendants, not just direct children, and the
                // first match in document order is taken.
                XmlNodeList nodeArray = channelNode.GetElementsByTagName("items");
                if (nodeArray != null && nodeArray.Count > 0)
                {
                    itemsNode = (XmlElement)nodeArray[0];
                }
                nodeArray = itemsNode.GetElementsByTagName("rdf:Seq");
                if (nodeArray != null && nodeArray.Count > 0)
                {
                    rdfSeqNode = (XmlElement)nodeArray[0];
                }
                // <rdf:li>リストを取得しておく
                XmlNodeList liNodeArray = null;
                if (rdfSeqNode != null)
                {
                    // The order of the rdf:li entries decides the order of ArticleList, not the
                    // order in which item elements appear in the file.
                    liNodeArray = rdfSeqNode.GetElementsByTagName("rdf:li");
                }

                // channelの下の<item>要素を取得しておく
                XmlNodeList itemNodeArray = null;
                // Items are collected from everywhere under the root, since in RSS 1.0 they sit
                // beside channel rather than inside it.
                if (itemsNode != null)
                {
                    /* リストの評価 */
                    itemNodeArray = root.GetElementsByTagName("item");
                }


                // 読み込み用のドキュメントを作成する
                doc = new RKDocument();

                /* ウェブサイト情報 */
                nodeArray = channelNode.GetElementsByTagName("title");
                if (nodeArray != null && nodeArray.Count > 0)
                {
                    doc.WebSiteInfo.WebSiteName = nodeArray[0].InnerText;
                }
                nodeArray = channelNode.GetElementsByTagName("link");
                if (nodeArray != null && nodeArray.Count > 0)
                {
                    doc.WebSiteInfo.WebSiteURL = nodeArray[0].InnerText;
                }
                nodeArray = channelNode.GetElementsByTagName("description");
                if (nodeArray != null && nodeArray.Count > 0)
                {
                    doc.WebSiteInfo.SiteDescription = nodeArray[0].InnerText;
                }
                // このファイルのURL
                doc.WebSiteInfo.FileURL = channelNode.GetAttribute("rdf:about");

                /* 記事一覧 */
                // <rdf:li>について順に要素を取る
                foreach (XmlElement liNode in liNodeArray)
                {
                    // <rdf:li>から<item>要素の関連付けを読み込む
                    RKArticle article = this.ReadArticle(liNode, itemNodeArray);
                    // ReadArticle returns null when no item matches the entry, so an unmatched
                    // rdf:li entry is dropped without notice.
                    if (article != null)
                    {
                        doc.ArticleList.Add(article);
                    }

                }



            }
            catch (Exception)
            {
                // Any failure, from a missing file to a malformed number in a date, discards the
                // partly built document.
                doc = null;
            }
            return doc;
        }

        private RKArticle ReadArticle(XmlElement liNode, XmlNodeList itemNodeArray)
        {
            RKArticle article = null;
            string resource = liNode.GetAttribute("rdf:resource");
            // 各<item>を順に見ていって、該当しそうな<item>を探す
            foreach (XmlElement itemNode in itemNodeArray)
            {
                // Matching is exact string equality on the URI. On the first match the article is
                // built and the loop ends, so a later item with the same rdf:about is ignored.
                if (itemNode.GetAttribute("rdf:about") == resource)
                {
                    // 記事を追加
                    article = new RKArticle();

                    // <title>の値
                    XmlNodeList nodeArray = itemNode.GetElementsByTagName("title");
                    if (nodeArray != null && nodeArray.Count > 0)
                    {
                        article.Title = nodeArray[0].InnerText;
                    }

                    // <link>の値
                    nodeArray = itemNode.GetElementsByTagName("link");
                    if (nodeArray != null && nodeArray.Count > 0)
                    {
                        article.ArticleURL = nodeArray[0].InnerText;
                    }

                    // <description>の値
                    nodeArray = itemNode.GetElementsByTagName("description");
                    if (nodeArray != null && nodeArray.Count > 0)
                    {
                        article.Description = nodeArray[0].InnerText;
                    }

                    // <dc:date>の値
                    nodeArray = itemNode.GetElementsByTagName("dc:date");
                    if (nodeArray != null && nodeArray.Count > 0)
                    {
                        // 'T'区切りのW3C\ISO8601形式の文字列が取れる
                        DateTime dt = new DateTime();
                        string timezone = null;
                        // If the date text is rejected, the article keeps its constructor values:
                        // the current time and the local offset.
                        if (this.GetDateTimeFromW3CDateTimeString(ref dt, ref timezone, nodeArray[0].InnerText))
                        {
                            article.ArticleDateTime = dt;
                            // A date without a time part yields a null offset, which replaces the
                            // local offset set in the constructor.
                            article.ArticleTimeZone = timezone;
                        }
                    }
                    break;
                }
            }
            return article;
        }


        /// <summary>
        /// Returns false only for null or empty text, or for a date part without exactly three
        /// dash-separated fields. Non-numeric fields make int.Parse throw and impossible values
        /// make the DateTime constructor throw; both exceptions escape to the caller.
        /// </summary>
        private bool GetDateTimeFromW3CDateTimeString(ref DateTime outDateTime, ref string outTimezoneString, string w3cString)
        {
            if (w3cString == null || w3cString.Length == 0)
            {
                return false;
            }
            string[] delimitedByT = w3cString.Split(new Char[] { 'T' });
            if (delimitedByT.Length == 0)
            {
                return false;
            }
            int year = 0; int month = 0; int day = 0;
            int hour = 0; int minute = 0; int second = 0;
            string timezoneString = null;
            string[] yearMonthDay = delimitedByT[0].Split(new Char[] { '-' });
            if (yearMonthDay.Length != 3)
            {
                return false;
            }
            year = int.Parse(yearMonthDay[0]);
            month = int.Parse(yearMonthDay[1]);
            day = int.Parse(yearMonthDay[2]);

            if (delimitedByT.Length > 1)
            {
                // 時分秒+時差が取れるはず
                string[] delimitedBySign = delimitedByT[1].Replace("Z", "+00:00").Split(new Char[] { '+', '-' });
                if (delimitedBySign.Length > 0)
                {
                    // 時分秒
                    string[] hhmmss = delimitedBySign[0].Split(new Char[] { ':', '.' });
                    if (hhmmss.Length > 0)
                    {
                        hour = int.Parse(hhmmss[0]);
                    }
                    if (hhmmss.Length > 1)
                    {
                        minute = int.Parse(hhmmss[1]);
                    }
                    if (hhmmss.Length > 2)
                    {
                        second = int.Parse(hhmmss[2]);
                    }
                    // Handles a time whose colon offset has no sign. 12:34:5609:00 splits into 12,
                    // 34, 5609 and 00, so second is 5609. The first two digits then become the
                    // second (56), and the rest plus the last piece form +09:00 as the offset.
                    if (second > 60)
                    {
                        // 時差が付いてない場合は、二つ目が秒ではなく時差になっているので、その場合対処する
                        if (hhmmss.Length > 3)
                        {
                            if (hhmmss[2].Length >= 3)
                            {
                                // 8桁じゃないと成り立たないので
                                second = int.Parse(hhmmss[2].Substring(0, 2));
                                string tzStr = "+" + hhmmss[2].Substring(2, hhmmss[2].Length - 2) + ":" + hhmmss[3];
                                delimitedBySign = new string[2] { delimitedBySign[0], tzStr };
                            }
                        }
                    }
                }
                if (delimitedBySign.Length > 1)
                {
                    // TimeZoneの部分
                    string[] hhmm = delimitedBySign[1].Split(new Char[] { ':' });
                    if (hhmm.Length >= 2 && hhmm[0].Length > 0 && hhmm[1].Length > 0)
                    {
                        // 時差の部分
                        if (Char.IsDigit(hhmm[1], 0))
                        {
                            int h = int.Parse(hhmm[0]);
                            int m = int.Parse(hhmm[1]);
                            timezoneString = String.Format("{0}:{1}", h.ToString("D2"), m.ToString("D2"));
                            // マイナスの時差は符号を残す
                            int signIndex = delimitedBySign[0].Length;
                            if (delimitedByT[1].Length > signIndex && delimitedByT[1][signIndex] == '-')
                            {
                                timezoneString = "-" + timezoneString;
                            }
                        }
                        else if (Char.IsLetter(hhmm[0], 0) || Char.IsLetter(hhmm[1], 0))
                        {
                            // EST-05:00のような場合に対処
                            hhmm = w3cString.Split(new Char[] { '+', '-' });
                            if (hhmm.Length > 1)
                            {
                                timezoneString = hhmm[hhmm.Length - 1];
                                timezoneString = timezoneString.Replace(":", "");
                            }
                        }
                    }
                }
            }
            // The DateTime has unspecified kind and holds the clock time as written. The offset is
            // not applied but returned separately, and a date-only input yields midnight with a
            // null offset.
            outDateTime = new DateTime(year, month, day, hour, minute, second);
            outTimezoneString = timezoneString;


            return true;
        }


    }
}
