/// <summary>
/// Twenty-five string constants for play action settings, each value equal to its field name.
/// Prefixes group them: AD_ for interval times, PointIndex_ for four colors and Base_ for base
/// values. The rest stand alone, among them Version and the two Maintain keys.
/// </summary>
public class EPlayActionTag {

    public static string AD_RadarIntervalTime = "AD_RadarIntervalTime";

    public static string AD_RadarUnlockIntervalTime = "AD_RadarUnlockIntervalTime";

    public static string AD_SummonIntervalTime = "AD_SummonIntervalTime";

    public static string CrystalGetEXP = "CrystalGetEXP";

    public static string CrystalGetHP = "CrystalGetHP";

    public static string MPRCRate = "MPRCRate";

    public static string SummonCostHP = "SummonCostHP";

    public static string SummonGetEXP = "SummonGetEXP";

    public static string UnLockMaxTimes = "UnLockMaxTimes";

    public static string UnLockRCRate = "UnLockRCRate";

    /// <summary>
    /// The four PointIndex_ keys differ only by color name: Red, Orange, Yellow and Green.
    /// </summary>
    public static string PointIndex_Red = "PointIndex_Red";

    public static string PointIndex_Orange = "PointIndex_Orange";

    public static string PointIndex_Yellow = "PointIndex_Yellow";

    public static string PointIndex_Green = "PointIndex_Green";

    public static string Attri_ExtraRate = "Attri_ExtraRate";

    public static string Base_PointSpeed = "Base_PointSpeed";

    public static string Base_SummonTime = "Base_SummonTime";

    public static string Base_GetExp = "Base_GetExp";

    public static string Base_GetGamePoint = "Base_GetGamePoint";

    public static string Base_ReduceProcess = "Base_ReduceProcess";

    public static string Version = "Version";

    public static string Maintain = "Maintain";

    public static string MaintainMessage = "MaintainMessage";

    public static string ESurpriseRewardRandomUse = "ESurpriseRewardRandomUse";

    public static string Base_DropProps = "Base_DropProps";

}
