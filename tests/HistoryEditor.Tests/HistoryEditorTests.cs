/*
 * Tests for the RSS 1.0 and 2.0 decoders and encoders, the RFC 822 date helpers, the resource
 * messages and the focus lookup helper. Decoder tests write XML to temporary files and read them
 * with ReadFromFile. Encoder tests write a two-article document built by CreateDocument, decode
 * the file again and compare titles, times and zones, so a decoder change can also break an
 * encoder test. Decoders signal failure by returning null and encoders by returning false.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace HistoryEditor
{
    /// <summary>
    /// 履歴編集ツールのライブラリのテスト
    /// </summary>
    public class HistoryEditorTests
    {
        /// <summary>
        /// Opening root tag declaring the default namespace and the rdf and dc prefixes; fixtures
        /// append a body and the closing tag, and without these declarations their rdf:li and
        /// dc:date elements would not be well-formed namespaced XML.
        /// </summary>
        private const string RDF_HEAD = "<rdf:RDF xmlns=\"http://purl.org/rss/1.0/\" xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">";

        /// <summary>
        /// 一時ファイルを作って内容を書き込む
        /// </summary>
        private static string WriteTemp(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// 記事を2件持つドキュメントを作る(古い順)
        /// </summary>
        private static RKDocument CreateDocument(string secondURL)
        {
            // Articles are added oldest first, so the encoder tests can see whether output was
            // reordered; passing the first article's URL as secondURL gives both articles the same
            // URL.
            RKDocument doc = new RKDocument();
            doc.WebSiteInfo.WebSiteName = "サイト";
            doc.WebSiteInfo.WebSiteURL = "http://example.com/";
            doc.WebSiteInfo.SiteDescription = "説明";
            string[] titles = { "古い", "新しい" };
            string[] urls = { "http://example.com/a", secondURL };
            string[] zones = { "+09:00", "-05:00" };
            for (int i = 0; i < 2; i++)
            {
                RKArticle article = new RKArticle();
                article.Title = titles[i];
                article.ArticleURL = urls[i];
                article.Description = titles[i] + "記事";
                // The day is 1 + i, so the second article is one day later at the same clock time.
                article.ArticleDateTime = new DateTime(2008, 9, 1 + i, 12, 0, 0);
                article.ArticleTimeZone = zones[i];
                doc.ArticleList.Add(article);
            }
            return doc;
        }

        [Fact]
        public void RSS_1_0_ReadsSiteAndArticlesInSeqOrder()
        {
            // The Seq lists c, a, b while the item elements appear as a, b, c; the asserts expect
            // C, A, B, so article order comes from the Seq and not from element order.
            string path = WriteTemp(RDF_HEAD +
                "<channel rdf:about=\"http://example.com/index.rdf\"><title>サイト</title><link>http://example.com/</link><description>説明</description>" +
                "<items><rdf:Seq><rdf:li rdf:resource=\"http://example.com/c\"/><rdf:li rdf:resource=\"http://example.com/a\"/><rdf:li rdf:resource=\"http://example.com/b\"/></rdf:Seq></items></channel>" +
                "<item rdf:about=\"http://example.com/a\"><title>A</title><link>http://example.com/a</link><description>a</description><dc:date>2008-09-01T12:00:00+09:00</dc:date></item>" +
                "<item rdf:about=\"http://example.com/b\"><title>B</title><link>http://example.com/b</link><description>b</description><dc:date>2008-09-02T08:30:15-05:00</dc:date></item>" +
                "<item rdf:about=\"http://example.com/c\"><title>C</title><link>http://example.com/c</link><description>c</description><dc:date>2008-09-03</dc:date></item></rdf:RDF>");
            RKDocument doc = new RKRSS_1_0_Decoder().ReadFromFile(path);

            Assert.Equal("サイト", doc.WebSiteInfo.WebSiteName);
            Assert.Equal("http://example.com/", doc.WebSiteInfo.WebSiteURL);
            Assert.Equal("説明", doc.WebSiteInfo.SiteDescription);
            Assert.Equal("http://example.com/index.rdf", doc.WebSiteInfo.FileURL);
            Assert.Equal(new[] { "C", "A", "B" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());
            Assert.Equal(new[] { "c", "a", "b" }, doc.ArticleList.ConvertAll(a => a.Description).ToArray());
            Assert.Equal("http://example.com/a", doc.ArticleList[1].ArticleURL);
            // A date-only dc:date gives midnight, and its zone stays null as asserted below.
            Assert.Equal(new DateTime(2008, 9, 3), doc.ArticleList[0].ArticleDateTime);
            // The clock time is stored as written; the +09:00 offset is not applied to it.
            Assert.Equal(new DateTime(2008, 9, 1, 12, 0, 0), doc.ArticleList[1].ArticleDateTime);
            Assert.Equal(new DateTime(2008, 9, 2, 8, 30, 15), doc.ArticleList[2].ArticleDateTime);
            Assert.Null(doc.ArticleList[0].ArticleTimeZone);
            // A positive offset is stored without its plus sign, while a negative one keeps its
            // minus.
            Assert.Equal("09:00", doc.ArticleList[1].ArticleTimeZone);
            Assert.Equal("-05:00", doc.ArticleList[2].ArticleTimeZone);

            // RSS 2.0 input makes the RSS 1.0 decoder return null, which is the fallback signal
            // Program.Main relies on.
            Assert.Null(new RKRSS_1_0_Decoder().ReadFromFile(WriteTemp("<rss version=\"2.0\"><channel/></rss>")));

            // UTCの"Z"と秒の小数部も読める。日付が壊れていれば失敗(null)
            string items = "<channel><items><rdf:Seq><rdf:li rdf:resource=\"http://example.com/a\"/></rdf:Seq></items></channel><item rdf:about=\"http://example.com/a\"><dc:date>";
            // The half-second fraction is dropped and the "Z" suffix is stored as zone "00:00".
            doc = new RKRSS_1_0_Decoder().ReadFromFile(WriteTemp(RDF_HEAD + items + "2008-09-01T12:00:00.5Z</dc:date></item></rdf:RDF>"));
            Assert.Equal(new DateTime(2008, 9, 1, 12, 0, 0), doc.ArticleList[0].ArticleDateTime);
            Assert.Equal("00:00", doc.ArticleList[0].ArticleTimeZone);
            // One malformed date makes the whole read fail rather than skipping the item.
            Assert.Null(new RKRSS_1_0_Decoder().ReadFromFile(WriteTemp(RDF_HEAD + items + "2008-xx-01</dc:date></item></rdf:RDF>")));
        }

        [Fact]
        public void RSS_1_0_WritesNewestFirstAndMarksDuplicatedURL()
        {
            string path = Path.GetTempFileName();
            RKRSS_1_0_Encoder encoder = new RKRSS_1_0_Encoder();
            // Both articles share a URL here, so the encoder sets DuplicatedURLFound and appends
            // "#" plus digits to one rdf:about value.
            Assert.True(encoder.WriteToFile(CreateDocument("http://example.com/a"), path));
            Assert.True(encoder.DuplicatedURLFound);
            Assert.Matches(new Regex("rdf:about=\"http://example.com/a#[0-9]+\""), File.ReadAllText(path));

            RKDocument doc = new RKRSS_1_0_Decoder().ReadFromFile(path);
            Assert.Equal("サイト", doc.WebSiteInfo.WebSiteName);
            // By default the encoder writes newest first, reversing the oldest-first input.
            Assert.Equal(new[] { "新しい", "古い" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());
            Assert.Equal(new DateTime(2008, 9, 2, 12, 0, 0), doc.ArticleList[0].ArticleDateTime);
            Assert.Equal("-05:00", doc.ArticleList[0].ArticleTimeZone);
            Assert.Equal("09:00", doc.ArticleList[1].ArticleTimeZone);

            // With descending order off, the list order of the document is kept.
            encoder.ExportDateDescendingOrder = false;
            Assert.True(encoder.WriteToFile(CreateDocument("http://example.com/b"), path));
            // The flag is cleared by a write with no duplicate URL.
            Assert.False(encoder.DuplicatedURLFound);
            doc = new RKRSS_1_0_Decoder().ReadFromFile(path);
            Assert.Equal(new[] { "古い", "新しい" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());

            // A path in a folder that does not exist gives false instead of an exception.
            Assert.False(encoder.WriteToFile(CreateDocument("http://example.com/b"), "/nonexistent-folder/out.rdf"));
        }

        [Fact]
        public void RSS_2_0_ReadsChannelAndItems()
        {
            // RSS 2.0 items have no Seq, so they are read in element order.
            string path = WriteTemp("<rss version=\"2.0\"><channel><title>サイト</title><link>http://example.com/</link><description>説明</description>" +
                "<item><title>A</title><link>http://example.com/a</link><description>a</description><pubDate>Tue, 01 Sep 2008 12:00:00 +0900</pubDate></item>" +
                "<item><title>B</title><link>http://example.com/b</link><description>b</description><pubDate>01 Sep 2008 08:30:00 GMT</pubDate></item></channel></rss>");
            RKDocument doc = new RKRSS_2_0_Decoder().ReadFromFile(path);

            Assert.Equal("サイト", doc.WebSiteInfo.WebSiteName);
            Assert.Equal("http://example.com/", doc.WebSiteInfo.WebSiteURL);
            Assert.Equal("説明", doc.WebSiteInfo.SiteDescription);
            Assert.Equal(new[] { "A", "B" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());
            Assert.Equal("http://example.com/b", doc.ArticleList[1].ArticleURL);
            Assert.Equal("b", doc.ArticleList[1].Description);
            Assert.Equal(new DateTime(2008, 9, 1, 12, 0, 0), doc.ArticleList[0].ArticleDateTime);
            Assert.Equal(new DateTime(2008, 9, 1, 8, 30, 0), doc.ArticleList[1].ArticleDateTime);
            // A numeric pubDate offset such as "+0900" is stored as "+09:00", while a named zone
            // such as "GMT" is kept as text.
            Assert.Equal("+09:00", doc.ArticleList[0].ArticleTimeZone);
            Assert.Equal("GMT", doc.ArticleList[1].ArticleTimeZone);

            // RSS 1.0 input makes the RSS 2.0 decoder return null.
            Assert.Null(new RKRSS_2_0_Decoder().ReadFromFile(WriteTemp(RDF_HEAD + "</rdf:RDF>")));

            // 2文字のタイムゾーン名もそのまま書き戻せる
            doc = new RKRSS_2_0_Decoder().ReadFromFile(WriteTemp("<rss version=\"2.0\"><channel><item><pubDate>01 Sep 2008 08:30:00 UT</pubDate></item></channel></rss>"));
            Assert.Equal("UT", doc.ArticleList[0].ArticleTimeZone);
            Assert.True(new RKRSS_2_0_Encoder().WriteToFile(doc, path));
            Assert.Contains("08:30:00 UT</pubDate>", File.ReadAllText(path));
        }

        [Fact]
        public void RSS_2_0_WritesNewestFirst()
        {
            string path = Path.GetTempFileName();
            RKRSS_2_0_Encoder encoder = new RKRSS_2_0_Encoder();
            Assert.True(encoder.WriteToFile(CreateDocument("http://example.com/b"), path));
            // The RSS 2.0 encoder writes a language element of "ja".
            Assert.Contains("<language>ja</language>", File.ReadAllText(path));

            RKDocument doc = new RKRSS_2_0_Decoder().ReadFromFile(path);
            Assert.Equal("サイト", doc.WebSiteInfo.WebSiteName);
            Assert.Equal("http://example.com/", doc.WebSiteInfo.WebSiteURL);
            Assert.Equal(new[] { "新しい", "古い" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());
            Assert.Equal(new DateTime(2008, 9, 2, 12, 0, 0), doc.ArticleList[0].ArticleDateTime);
            Assert.Equal("-05:00", doc.ArticleList[0].ArticleTimeZone);
            // After this round trip the zone keeps its plus sign, unlike the "09:00" the RSS 1.0
            // decoder gives.
            Assert.Equal("+09:00", doc.ArticleList[1].ArticleTimeZone);

            encoder.ExportDateDescendingOrder = false;
            Assert.True(encoder.WriteToFile(CreateDocument("http://example.com/b"), path));
            doc = new RKRSS_2_0_Decoder().ReadFromFile(path);
            Assert.Equal(new[] { "古い", "新しい" }, doc.ArticleList.ConvertAll(a => a.Title).ToArray());

            Assert.False(encoder.WriteToFile(CreateDocument("http://example.com/b"), "/nonexistent-folder/out.xml"));
        }

        /// <summary>
        /// Each zone form maps to RFC 822 text: "+09:00" to "+0900", "-05:00" to "-0500", "00:00"
        /// to "GMT", and a name such as "JST" is passed through. The weekday comes from the date.
        /// </summary>
        [Theory]
        [InlineData("+09:00", "Mon, 01 Sep 2008 12:00:00 +0900")]
        [InlineData("-05:00", "Mon, 01 Sep 2008 12:00:00 -0500")]
        [InlineData("00:00", "Mon, 01 Sep 2008 12:00:00 GMT")]
        [InlineData("JST", "Mon, 01 Sep 2008 12:00:00 JST")]
        public void RFC822_FormatsEachZoneForm(string zone, string expected)
        {
            Assert.Equal(expected, RKRSS_2_0.GetRFC822DateTimeString(new DateTime(2008, 9, 1, 12, 0, 0), zone));
        }

        [Fact]
        public void RFC822_RejectsMalformedText()
        {
            // The ref arguments start at MinValue and null so the test can check below that failed
            // parses leave the date untouched.
            DateTime dt = DateTime.MinValue;
            string zone = null;
            Assert.False(RKRSS_2_0.GetDateTimeFromRFC822DateTimeString(ref dt, ref zone, ""));
            // The month name is not recognised.
            Assert.False(RKRSS_2_0.GetDateTimeFromRFC822DateTimeString(ref dt, ref zone, "Tue, 01 Foo 2008 12:00:00 GMT"));
            // The comma after the weekday is missing.
            Assert.False(RKRSS_2_0.GetDateTimeFromRFC822DateTimeString(ref dt, ref zone, "Tue 01 Sep 2008 12:00:00 GMT"));
            Assert.Equal(DateTime.MinValue, dt);
        }

        [Fact]
        public void Messages_AreReadFromResources()
        {
            // Every listed resource must be present and non-empty.
            string[] messages = {
                RKHEResManager.InvalidDateTimeFormat, RKHEResManager.InvalidTimeZoneFormat, RKHEResManager.Untitled,
                RKHEResManager.OpenFileFilter, RKHEResManager.CountFormat, RKHEResManager.SaveFileFilter,
                RKHEResManager.VersionLabelFormat, RKHEResManager.SaveBeforeClosing,
                RKHEResManager.CouldntOpenThisFile, RKHEResManager.FileWasNotSaved,
            };
            foreach (string message in messages)
            {
                Assert.False(String.IsNullOrEmpty(message));
            }
            // CountFormat must take the count as its first format argument.
            Assert.Contains("3", String.Format(RKHEResManager.CountFormat, 3));
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Setting Filter throws ArgumentException when the filter text is malformed, so
                // these assignments check both filter resources.
                dialog.Filter = RKHEResManager.OpenFileFilter;
                dialog.Filter = RKHEResManager.SaveFileFilter;
            }
        }

        [Fact]
        public void FindFocused_GivesTheFocusedControl()
        {
            // The form must be shown before its controls can take focus.
            using (Form form = new Form())
            {
                TextBox first = new TextBox();
                TextBox second = new TextBox();
                Button button = new Button();
                form.Controls.AddRange(new Control[] { first, second, button });
                form.Show();
                Control[] boxes = { first, second };

                second.Focus();
                // DoEvents lets the focus change be processed before FindFocused looks for it.
                Application.DoEvents();
                Assert.Same(second, RKHelper.FindFocused(boxes));

                button.Focus();
                Application.DoEvents();
                // The focused button is not in the array, so no control is returned.
                Assert.Null(RKHelper.FindFocused(boxes));
            }
        }
    }
}
