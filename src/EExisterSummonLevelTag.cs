/// <summary>
/// Three string constants, each equal to its own field name.
/// </summary>
public class EExisterSummonLevelTag {
    public static string HPPlusRate = "HPPlusRate";

    public static string MPPlusRate = "MPPlusRate";

    public static string SummonMax = "SummonMax";
}
