/*
 * Exposes the application's user-facing messages and file-dialog filters as static properties.
 * Each property looks its key up in the project's resource table on every read, so the current UI
 * culture picks the text.
 */
namespace HistoryEditor
{
    /// <summary>
    /// 履歴編集ツールのメッセージ管理
    /// </summary>
    public class RKHEResManager
    {
        #region リソース取得

        private static string GetString(string key)
        {
            // ResourceManager.GetString returns null when the key is absent, so a renamed resource
            // entry shows up as a null message rather than an exception.
            return global::HistoryEditor.Properties.Resources.ResourceManager.GetString(key);
        }
        #endregion

        #region リソースプロパティ

        public static string HistoryEditor
        {
            // Unlike the other properties, this is a fixed literal, not a resource lookup, so it
            // does not change with culture.
            get { return "HistoryEditor"; }
        }
        public static string InvalidDateTimeFormat
        {
            get { return GetString("InvalidDateTimeFormat"); }
        }
        public static string InvalidTimeZoneFormat
        {
            get { return GetString("InvalidTimeZoneFormat"); }
        }
        public static string Untitled
        {
            get { return GetString("Untitled"); }
        }
        public static string OpenFileFilter
        {
            get { return GetString("OpenFileFilter"); }
        }
        public static string CountFormat
        {
            get { return GetString("CountFormat"); }
        }

        public static string SaveFileFilter
        {
            get { return GetString("SaveFileFilter"); }
        }

        public static string VersionLabelFormat
        {
            get { return GetString("VersionLabelFormat"); }
        }

        public static string SaveBeforeClosing
        {
            get { return GetString("SaveBeforeClosing"); }
        }

        public static string CouldntOpenThisFile
        {
            get { return GetString("CouldntOpenThisFile"); }
        }
        public static string FileWasNotSaved
        {
            get { return GetString("FileWasNotSaved"); }
        }
        #endregion
    }
}
