/// <summary>
/// Skill field names; A_ fields are costs and text, B_ fields are effects.
/// </summary>
public class ESkillTag {

    public static string A_HP_Cost = "A_HP_Cost";

    public static string A_MP_Cost = "A_MP_Cost";

    public static string A_CD_Time = "A_CD_Time";

    public static string A_SK_Description = "A_SK_Description";

    public static string A_SK_Name = "A_SK_Name";

    public static string B_SummonEnergy = "B_SummonEnergy";

    public static string B_SummonProcessLossSpeed10Sec = "B_SummonProcessLossSpeed10Sec";

    public static string B_SummonIndexMoveSpeed10Sec = "B_SummonIndexMoveSpeed10Sec";

    public static string B_SummonDifficult10Sec = "B_SummonDifficult10Sec";

    public static string B_SummonDifficult5Sec = "B_SummonDifficult5Sec";

    public static string B_GetSummonEnergy10Sec = "B_GetSummonEnergy10Sec";

    public static string B_GetSummonEnergy5Sec = "B_GetSummonEnergy5Sec";

    public static string B_HPHeal = "B_HPHeal";

    public static string B_HPConsum10Sec = "B_HPConsum10Sec";

    public static string B_SummonTime = "B_SummonTime";

}
