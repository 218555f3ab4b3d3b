using System.Collections.Generic;

namespace HistoryEditor {
    /// <summary>
    /// 履歴編集ツールで出力するドキュメント
    /// </summary>
    public class RKDocument {
        /// <summary>
        /// サイト情報
        /// </summary>
        private RKWebSiteInfo _webSiteInfo;
        /// <summary>
        /// サイト情報プロパティ
        /// </summary>
        public RKWebSiteInfo WebSiteInfo {
            get { return _webSiteInfo; }
            set { _webSiteInfo = value; }
        }

        /// <summary>
        /// 記事一覧
        /// </summary>
        private List<RKArticle> _articleList;
        /// <summary>
        /// 記事一覧プロパティ
        /// </summary>
        public List<RKArticle> ArticleList {
            get { return _articleList; }
            set { _articleList = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public RKDocument() {
            // Both are created here so the decoders can fill WebSiteInfo and add to ArticleList
            // without null checks. The setters still accept null.
            _articleList = new List<RKArticle>();
            _webSiteInfo = new RKWebSiteInfo();
        }
    }
}
