namespace HistoryEditor.Properties
{
    /// <summary>
    /// 履歴編集ツールのリソース(Resources.resx)
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// リソースマネージャ
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// リソースマネージャプロパティ
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("HistoryEditor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
