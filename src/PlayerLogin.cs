/// <summary>
/// The signed-in account, filled by the login flow before MainDatabase is first asked for; the
/// database is built for UID.
/// </summary>
public class PlayerLogin
{
    public static string UID = string.Empty;
    public static string loginType = string.Empty;
    public static string loginName = string.Empty;
    public static string email = string.Empty;
    public static string photoUrl = string.Empty;
}
