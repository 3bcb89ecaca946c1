/// <summary>
/// Four string constants for skill level values, each equal to its field name.
/// </summary>
public class EExisterSkillLevelTag {
    public static string CDTime = "CDTime";
    public static string HPConsumRate = "HPConsumRate";
    public static string MPConsumRate = "MPConsumRate";
    public static string UsageMax = "UsageMax";
}
