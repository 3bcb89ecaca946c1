/// <summary>
/// Three string constants for summon mission fields, each equal to its field name.
/// </summary>
public class ESummonMissionTag {

    public static string Title = "Title";

    public static string RewardTable = "RewardTable";

    public static string TargetTable = "TargetTable";

}
