/*
 * Holds one feed entry's date, UTC offset text, title, link and description. The decoders fill it
 * from feed items, and the RSS 2.0 encoder writes it back as an item, formatting the date with the
 * stored offset.
 */
using System;

namespace HistoryEditor
{
    /// <summary>
    /// 履歴編集ツール用の記事情報
    /// </summary>
    public class RKArticle
    {
        /// <summary>
        /// 日付
        /// </summary>
        private DateTime _dateTime;
        /// <summary>
        /// タイムゾーン
        /// +09:00の形式
        /// </summary>
        private string _timeZone;
        /// <summary>
        /// タイトル
        /// </summary>
        private string _title;
        /// <summary>
        /// 記事URL
        /// </summary>
        private string _url;
        /// <summary>
        /// 説明
        /// </summary>
        private string _description;

        /// <summary>
        /// 記事日時プロパティ
        /// </summary>
        public DateTime ArticleDateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }
        /// <summary>
        /// タイムゾーンプロパティ
        /// </summary>
        public string ArticleTimeZone
        {
            get { return _timeZone; }
            set { _timeZone = value; }
        }
        /// <summary>
        /// タイトルプロパティ
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// URLプロパティ
        /// </summary>
        public string ArticleURL
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// 説明プロパティ
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public RKArticle()
        {
            // Until a decoder sets a parsed date, an article carries its creation time, so an
            // entry without a usable date keeps that time.
            _dateTime = DateTime.Now;
            _timeZone = null;
            _title = null;
            _url = null;
            _description = null;

            // システムのタイムゾーンをセットしておく
            TimeSpan localOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            // The offset text is hours and minutes: +9h gives 09:00 and -5h30m gives -05:30.
            // Minutes go through Math.Abs, so only the hour part carries the sign, which
            // GetRFC822DateTimeString later turns into +0900 or -0530.
            _timeZone = String.Format("{0}:{1}", localOffset.Hours.ToString("D02"), Math.Abs(localOffset.Minutes).ToString("D02"));

        }

    }
}
