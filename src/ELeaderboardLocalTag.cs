/// <summary>
/// The same six keys as ELeaderboardGlobalTag, with the same values, plus ELocation.
/// </summary>
public class ELeaderboardLocalTag {

    public static string ELocation = "ELocation";

    public static string EScore = "EScore";

    public static string EUpdateTime = "EUpdateTime";

    public static string EMail = "EMail";

    public static string ELoginName = "ELoginName";

    public static string ENickName = "ENickName";

    public static string EUID = "EUID";

}
