/// <summary>
/// Two string constants, with the same values as GPRewardInfoCountCollectionTag.
/// </summary>
public class SPRewardInfoCountCollectionTag {
    public static string UsageCount = "UsageCount";

    public static string RemainCount = "RemainCount";
}
