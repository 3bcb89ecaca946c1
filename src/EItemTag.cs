/// <summary>
/// Nineteen string constants for item fields, grouped by their A_ and C_ prefixes; all but one hold
/// their own field name.
/// </summary>
public class EItemTag {
    
    public static string A_GetRate = "A_GetRate";

    public static string A_UseTime = "A_UseTime";

    public static string A_Cash = "A_Cash";

    public static string A_IT_Image = "A_IT_Image";

    public static string A_IT_Description = "A_IT_Description";

    public static string A_IT_Name = "A_IT_Name";

    public static string C_HPHeal = "C_HPHeal";

    public static string C_MPHeal = "C_MPHeal";

    public static string C_MaxHP30Min = "C_MaxHP30Min";

    public static string C_MaxMP30Min = "C_MaxMP30Min";

    public static string C_CrystalUnlockOnce = "C_CrystalUnlockOnce";

    public static string C_CrystalUnlockAll = "C_CrystalUnlockAll";

    public static string C_CrystalLookAddOne30Min = "C_CrystalLookAddOne30Min";

    public static string C_GuardianTimeReset = "C_GuardianTimeReset";

    public static string C_SummonTimeAdd = "C_SummonTimeAdd";

    public static string C_SummonReduceDifficult = "C_SummonReduceDifficult";

    /// <summary>
    /// Spelled Sumon in both the name and the value, so a lookup with any other spelling will not
    /// match.
    /// </summary>
    public static string C_SumonMoveSpeed15Sec = "C_SumonMoveSpeed15Sec";

    /// <summary>
    /// This is the only field whose value differs from its name: the value carries a 30Sec suffix
    /// that the field name lacks.
    /// </summary>
    public static string C_SummonProcessLossSpeed = "C_SummonProcessLossSpeed30Sec";

    public static string C_EvolutionType = "C_EvolutionType";

}
