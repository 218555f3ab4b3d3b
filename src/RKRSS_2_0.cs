/*
 * Converts between DateTime values with a separate offset string and RFC 822 date text for RSS
 * 2.0, and holds the element names that the RSS 2.0 decoder and encoder use. The formatter writes
 * fixed English day and month names plus a numeric offset, GMT or a short zone name. The parser
 * reverses that into a local-kind DateTime and an offset string, so an offset parsed as +09:00 is
 * written back as +0900.
 */
using System;

namespace HistoryEditor
{
    /// <summary>
    /// RSSの名称
    /// </summary>
    public class RKRSS_2_0
    {
        /// <summary>
        /// RFC822形式のWeb標準の日時文字列を返す。
        /// </summary>
        /// <param name="dateTime">日時</param>
        /// <param name="timeZoneStr">タイムゾーン(+/-HH:mm)</param>
        /// <returns>RFC822文字列</returns>
        public static string GetRFC822DateTimeString(DateTime dateTime, string timeZoneStr)
        {
            // Fixed tables keep English names whatever the current culture is, whereas format
            // strings such as ddd would follow the culture. DayOfWeek numbers Sunday as 0,
            // matching index 0 here, and months are indexed by Month - 1.
            string[] dayOfWeekStrArray = {
                "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat",
            };
            string[] monthStrArray = {
                "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec",
            };

            // required "Tue, 01 Sep 2008 12:00:00"
            string result = String.Format("{0}, {1} {2} {3} {4}:{5}:{6}",
                dayOfWeekStrArray[(int)dateTime.DayOfWeek],
                dateTime.Day.ToString("D02"),
                monthStrArray[dateTime.Month - 1],
                dateTime.Year,
                dateTime.Hour.ToString("D02"),
                dateTime.Minute.ToString("D02"),
                dateTime.Second.ToString("D02")
            );
            // optional " +0900"
            bool timeZoneAdded = false;
            if (timeZoneStr != null)
            {
                // とりあえず "+06:00" のようなケースに対応
                string[] timeArray = timeZoneStr.Split(new Char[] { ':' });
                // Only a value with exactly one colon takes this branch. Otherwise a two- or
                // three-character name such as GMT or JST is appended unchanged, and anything
                // else, for example 0900, falls back to the local offset.
                if (timeArray.Length == 2)
                {
                    // int.Parse accepts the sign, so -05:30 gives hh -5 and mm 30, formatted as
                    // -0530. 09:00 gives 0900 and gets a plus (+0900), and 00:00 is written as
                    // GMT. Example output: a time of 12:00:00 followed by +0900.
                    int hh = int.Parse(timeArray[0]);
                    int mm = int.Parse(timeArray[1]);
                    if (hh == 0 && mm == 0) 
                    {
                        result += " GMT";
                    }
                    else 
                    {
                        var timeString = String.Format("{0}{1}", hh.ToString("D02"), mm.ToString("D02"));
                        if (timeString[0] != '-')
                        {
                            timeString = "+" + timeString;
                        }

                        result += " " + timeString;

                    }
                    timeZoneAdded = true;
                }
                else if (timeZoneStr.Length == 2 || timeZoneStr.Length == 3)
                {
                    // とりあえず "JST" のようなケースに対応
                    result += " " + timeZoneStr;
                    timeZoneAdded = true;
                }
            }
            if (!timeZoneAdded)
            {
                // とりあえずローカルタイムゾーンを付ける
                TimeSpan ts = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                // The offset is taken for the current moment, not for the given dateTime.
                if(ts.TotalMinutes == 0) {
                    result += " GMT";
                } else {
                    // 時がマイナスの場合でも、分だけはプラスで。
                    int hh = ts.Hours;
                    // Only the hour keeps the sign, so -5h30m becomes -0530 rather than -05-30.
                    int mm = Math.Abs(ts.Minutes);
                    var timeString =  String.Format("{0}{1}", hh.ToString("D02"), mm.ToString("D02"));
                    if (timeString[0] != '-')
                    {
                        timeString = "+" + timeString;
                    }

                    result += " " + timeString;
                }
            }

            return result;
        }

        /// <summary>
        /// RFC822形式のWeb標準の日時文字列から値を取得する。
        /// </summary>
        /// <param name="outDateTime">日時出力用</param>
        /// <param name="outTimeZoneString">タイムゾーン用</param>
        /// <param name="dateTimeStr">日時文字列</param>
        /// <returns>成功:true 失敗:false</returns>
        public static bool GetDateTimeFromRFC822DateTimeString(ref DateTime outDateTime, ref string outTimeZoneString, string dateTimeStr)
        {
            bool result = false;

            try
            {

                if (dateTimeStr.Length == 0)
                {
                    return false;
                }

                if (Char.IsLetter(dateTimeStr[0]))
                {
                    int commaIndex = dateTimeStr.IndexOf(',');
                    if (commaIndex < 0)
                    {
                        return false;
                    }
                    if ((commaIndex + 1) >= dateTimeStr.Length)
                    {
                        return false;
                    }

                    dateTimeStr = dateTimeStr.Substring(commaIndex + 1, dateTimeStr.Length - (commaIndex + 1));
                    dateTimeStr = dateTimeStr.Trim();

                }
                // Splitting on single spaces means two spaces in a row give an empty field, which
                // int.Parse rejects, so the whole parse fails.
                string[] fragment = dateTimeStr.Split(new Char[] { ' ' });
                if (fragment.Length < 3)
                {
                    return false;
                }
                int day = int.Parse(fragment[0]);
                int month = 0;
                string[] monthStrArray = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
                for (int mi = 0; mi < monthStrArray.Length; mi++)
                {
                    // Month names must match the three-letter English abbreviation exactly,
                    // including case. Values such as sep or September leave month at 0, and the
                    // method returns false.
                    if (monthStrArray[mi] == fragment[1])
                    {
                        month = mi + 1;
                        break;
                    }
                }
                if (month == 0)
                {
                    return false;
                }
                int year = int.Parse(fragment[2]);
                int hour = 0; int minute = 0; int second = 0;
                if (fragment.Length >= 4)
                {
                    string[] hhmmss = fragment[3].Split(new Char[] { ':' });
                    if (hhmmss.Length >= 2)
                    {
                        hour = int.Parse(hhmmss[0]);
                        minute = int.Parse(hhmmss[1]);
                        if (hhmmss.Length >= 3)
                        {
                            second = int.Parse(hhmmss[2]);
                        }
                    }
                    // Out-of-range fields are reset to zero rather than rejected; for example, a
                    // second of 60 becomes 0.
                    if (hour < 0 || hour > 24)
                    {
                        hour = 0;
                    }
                    if (minute < 0 || minute > 59)
                    {
                        minute = 0;
                    }
                    if (second < 0 || second > 59)
                    {
                        second = 0;
                    }

                }
                string outTimeZoneStr = null;
                if (fragment.Length >= 5)
                {
                    string tz = fragment[4];
                    // Two- or three-character zones such as GMT or JST are kept as they are.
                    // Longer ones get a colon before the last two characters, so +0900 becomes
                    // +09:00 and -0530 becomes -05:30, which GetRFC822DateTimeString reads back.
                    if (tz.Length == 2 || tz.Length == 3)
                    {
                        outTimeZoneStr = tz;
                    }
                    else if (tz.Length >= 2)
                    {
                        outTimeZoneStr = tz.Insert(tz.Length - 2, ":");
                    }
                }


                // The time is stamped Local without conversion. The zone travels only as text in
                // outTimeZoneString, which is null when the input had no zone field.
                outDateTime = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
                outTimeZoneString = outTimeZoneStr;
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// version
        /// </summary>
        public static string Version = "Version";
        /// <summary>
        /// <rss>
        /// </summary>
        public static string RSS = "rss";
        /// <summary>
        /// <channel>
        /// </summary>
        public static string CHANNEL = "channel";
        /// <summary>
        /// <title>
        /// </summary>
        public static string TITLE = "title";
        /// <summary>
        /// <link>
        /// </summary>
        public static string LINK = "link";
        /// <summary>
        /// <description>
        /// </summary>
        public static string DESCRIPTION = "description";
        /// <summary>
        /// <language>
        /// </summary>
        public static string LANGUAGE = "language";
        /// <summary>
        /// <pubDate>
        /// </summary>
        public static string PUBDATE = "pubDate";
        /// <summary>
        /// <lastBuildDate>
        /// </summary>
        public static string LASTBUILDDATE = "lastBuildDate";
        /// <summary>
        /// <docs>
        /// </summary>
        public static string DOCS = "docs";
        /// <summary>
        /// <item>
        /// </summary>
        public static string ITEM = "item";
    }
}
