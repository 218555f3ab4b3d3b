namespace HistoryEditor
{
    /// <summary>
    /// RSSの名称
    /// </summary>
    public class RKRSS_1_0
    {
    }
}
