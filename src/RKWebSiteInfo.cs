namespace HistoryEditor
{
    /// <summary>
    /// 履歴編集ツールで作成するRSSのサイト情報
    /// </summary>
    public class RKWebSiteInfo
    {
        /// <summary>
        /// サイト名
        /// </summary>
        private string _webSiteName;
        /// <summary>
        /// サイトURL
        /// </summary>
        private string _webSiteURL;
        /// <summary>
        /// ファイルURL
        /// </summary>
        private string _fileURL;
        /// <summary>
        /// サイトの説明
        /// </summary>
        private string _siteDescription;

        /// <summary>
        /// サイト名プロパティ
        /// </summary>
        public string WebSiteName
        {
            get { return _webSiteName; }
            set { _webSiteName = value; }
        }
        /// <summary>
        /// サイトURLプロパティ
        /// </summary>
        public string WebSiteURL
        {
            get { return _webSiteURL; }
            set { _webSiteURL = value; }
        }
        /// <summary>
        /// ファイルURLプロパティ
        /// </summary>
        public string FileURL
        {
            // Only the RSS 1.0 decoder fills this, from the channel's rdf:about. The RSS 2.0
            // decoder leaves it null, and the encoder never writes it.
            get { return _fileURL; }
            set { _fileURL = value; }
        }
        /// <summary>
        /// サイトの説明プロパティ
        /// </summary>
        public string SiteDescription
        {
            get { return _siteDescription; }
            set { _siteDescription = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public RKWebSiteInfo()
        {
            // Every field stays null until set, and a feed element that is missing leaves its
            // field null.
            _webSiteName = null;
            _webSiteURL = null;
            _fileURL = null;
            _siteDescription = null;
        }
    }
}
