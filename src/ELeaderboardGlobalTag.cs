/// <summary>
/// Six string constants for leaderboard entry fields, each value equal to its field name.
/// </summary>
public class ELeaderboardGlobalTag {

    public static string EScore = "EScore";

    public static string EUpdateTime = "EUpdateTime";

    public static string EMail = "EMail";

    public static string ELoginName = "ELoginName";

    public static string ENickName = "ENickName";

    public static string EUID = "EUID";

}
