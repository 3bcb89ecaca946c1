/// <summary>
/// Five string constants for owner fields, each value equal to its own field name.
/// </summary>
public class EOwnerTag {
    public static string EOwnerAddress = "EOwnerAddress";

    public static string EOwnerDescription = "EOwnerDescription";

    public static string EOwnerMac = "EOwnerMac";

    public static string EOwnerMessage = "EOwnerMessage";

    public static string EOwnerSettingTime = "EOwnerSettingTime";
}
