using System;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;

/// <summary>
/// Time and JSON helpers for the data layer. Times are Unix seconds from the device clock, and days
/// are counted in UTC+8. The Ntp answers are the device clock corrected by the last answer of the
/// NTP server named by GAME_NTP_SERVER, and stay uncorrected until one comes.
/// </summary>
public class DatabaseUtility
{
    private static readonly TimeSpan DayZone = TimeSpan.FromHours(8);
    /// <summary>
    /// Server time minus device time, in ticks; written by the NTP thread.
    /// </summary>
    private static long ntpOffsetTicks = 0;

    public static double getUpateTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The current UTC+8 time for display, e.g. "2018/04/24 21:05:09".
    /// </summary>
    public static string getUpateTimeString()
    {
        return DateTimeOffset.UtcNow.ToOffset(DayZone).ToString("yyyy/MM/dd HH:mm:ss");
    }

    /// <summary>
    /// The current UTC+8 time down to the millisecond, digits only, e.g. "20180424210509123", so it
    /// can be a database key.
    /// </summary>
    public static string getUpateTimeStringForLog()
    {
        return DateTimeOffset.UtcNow.ToOffset(DayZone).ToString("yyyyMMddHHmmssfff");
    }

    /// <summary>
    /// True when time (Unix seconds) falls on today's UTC+8 calendar day.
    /// </summary>
    public static bool isSameDay(double time)
    {
        return (getDay(getUpateTime()) - getDay(time)).Days == 0;
    }

    /// <summary>
    /// True when today's UTC+8 calendar day is the day after the one time (Unix seconds) falls on.
    /// </summary>
    public static bool isNextDay(double time)
    {
        return (getDay(getUpateTime()) - getDay(time)).Days == 1;
    }

    private static DateTime getDay(double time)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds((long)(time * 1000)).ToOffset(DayZone).Date;
    }

    /// <summary>
    /// Asks the NTP server named by GAME_NTP_SERVER ("host" or "host:port", port 123 by default)
    /// on a background thread and keeps the offset it answers. Nothing is asked when it is unset.
    /// </summary>
    public static void setNtpTimeThread()
    {
        string server = Environment.GetEnvironmentVariable("GAME_NTP_SERVER");
        if (string.IsNullOrEmpty(server))
        {
            return;
        }
        Thread ntpThread = new Thread(() => askNtpServer(server));
        ntpThread.IsBackground = true;
        ntpThread.Start();
    }

    /// <summary>
    /// One plain SNTP request: 48 bytes with version 3 and client mode, then the transmit time of
    /// the answer (bytes 40 to 47, seconds since 1900) against the middle of the round trip.
    /// </summary>
    private static void askNtpServer(string server)
    {
        string host = server;
        int port = 123;
        int colon = server.LastIndexOf(':');
        if (colon > 0 && colon == server.IndexOf(':'))
        {
            host = server.Substring(0, colon);
            port = int.Parse(server.Substring(colon + 1));
        }
        try
        {
            using (UdpClient client = new UdpClient(host, port))
            {
                client.Client.ReceiveTimeout = 5000;
                byte[] request = new byte[48];
                request[0] = 0x1B;
                DateTime sent = DateTime.UtcNow;
                client.Send(request, request.Length);
                IPEndPoint remote = null;
                byte[] answer = client.Receive(ref remote);
                DateTime received = DateTime.UtcNow;
                if (answer.Length < 48)
                {
                    return;
                }
                ulong seconds = readUInt32(answer, 40);
                ulong fraction = readUInt32(answer, 44);
                DateTime serverTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                    .AddTicks((long)(seconds * TimeSpan.TicksPerSecond + ((fraction * TimeSpan.TicksPerSecond) >> 32)));
                DateTime middle = sent.AddTicks((received - sent).Ticks / 2);
                Interlocked.Exchange(ref ntpOffsetTicks, (serverTime - middle).Ticks);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("DatabaseUtility - NTP " + server + " : " + e.Message);
        }
    }

    private static ulong readUInt32(byte[] data, int index)
    {
        return ((ulong)data[index] << 24) | ((ulong)data[index + 1] << 16) | ((ulong)data[index + 2] << 8) | data[index + 3];
    }

    /// <summary>
    /// The corrected time in the zone zone hours east of UTC, e.g. GetNtpTime(8) for Taipei.
    /// </summary>
    public static DateTime GetNtpTime(int zone)
    {
        DateTime now = DateTime.UtcNow.AddTicks(Interlocked.Read(ref ntpOffsetTicks)).AddHours(zone);
        return DateTime.SpecifyKind(now, DateTimeKind.Unspecified);
    }

    public static int getNtpMonth()
    {
        return GetNtpTime(8).Month;
    }

    public static int getNtpDay()
    {
        return GetNtpTime(8).Day;
    }

    /// <summary>
    /// Monday is 1 and Sunday is 7, so no weekday is the "0" that board lists use for no limit.
    /// </summary>
    public static int getNtpDayOfWeek()
    {
        DayOfWeek day = GetNtpTime(8).DayOfWeek;
        return day == DayOfWeek.Sunday ? 7 : (int)day;
    }

    public static int getNtpHour()
    {
        return GetNtpTime(8).Hour;
    }

    public static int getNtpMin()
    {
        return GetNtpTime(8).Minute;
    }

    /// <summary>
    /// True when one entry of the list is the number value; entries that are not numbers never
    /// match.
    /// </summary>
    public static bool hasTimeValue(string[] values, int value)
    {
        foreach (string item in values)
        {
            int number;
            if (int.TryParse(item.Trim(), out number) && number == value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when hour lies within continuedTime hours from one of the start hours, across midnight
    /// too: start 22 and 3 hours cover 22, 23 and 0. The start hour itself always counts.
    /// </summary>
    public static bool inHourValue(string[] startHours, int hour, int continuedTime)
    {
        foreach (string item in startHours)
        {
            int start;
            if (int.TryParse(item.Trim(), out start) && ((hour - start) % 24 + 24) % 24 < Math.Max(continuedTime, 1))
            {
                return true;
            }
        }
        return false;
    }

    public static string writeJson(object value)
    {
        return JsonMapper.ToJson(value);
    }

    /// <summary>
    /// The name of the member the expression reads, e.g. "EDescription" for () =&gt;
    /// config.EDescription.
    /// </summary>
    public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
    {
        return ((MemberExpression)memberExpression.Body).Member.Name;
    }
}
