/*
 * Reads a feed file with the RSS 1.0 decoder, or with the RSS 2.0 decoder if that returns null,
 * then prints the site name and article count. It then writes the document with the encoder chosen
 * by the output file name. It returns 1 if neither decoder reads the input or the save fails, and
 * 0 otherwise.
 */
using System;
using HistoryEditor;

namespace RssConvert
{
    /// <summary>
    /// RSS 1.0とRSS 2.0を相互に変換するサンプル
    /// 使い方: RssConvert.exe 入力ファイル 出力ファイル(.rdfならRSS 1.0、それ以外はRSS 2.0)
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // RSS 1.0として読み込み、だめならRSS 2.0として読み込む
            RKDocument doc = new RKRSS_1_0_Decoder().ReadFromFile(args[0]);
            if (doc == null)
            {
                doc = new RKRSS_2_0_Decoder().ReadFromFile(args[0]);
            }
            if (doc == null)
            {
                Console.WriteLine(RKHEResManager.CouldntOpenThisFile);
                return 1;
            }
            Console.WriteLine(doc.WebSiteInfo.WebSiteName);
            Console.WriteLine(String.Format(RKHEResManager.CountFormat, doc.ArticleList.Count));

            // 出力ファイルの拡張子で形式を決める
            bool saved;
            // The check is case-sensitive, so a name ending in ".RDF" is written as RSS 2.0.
            if (args[1].EndsWith(".rdf"))
            {
                saved = new RKRSS_1_0_Encoder().WriteToFile(doc, args[1]);
            }
            else
            {
                saved = new RKRSS_2_0_Encoder().WriteToFile(doc, args[1]);
            }
            if (!saved)
            {
                Console.WriteLine(RKHEResManager.FileWasNotSaved);
                return 1;
            }
            return 0;
        }
    }
}
