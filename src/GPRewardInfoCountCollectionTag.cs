/// <summary>
/// Two string constants, with the same values as SPRewardInfoCountCollectionTag.
/// </summary>
public class GPRewardInfoCountCollectionTag {
    public static string UsageCount = "UsageCount";

    public static string RemainCount = "RemainCount";
}
