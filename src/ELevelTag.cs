/// <summary>
/// Four string constants for per-level values, each equal to its field name.
/// </summary>
public class ELevelTag {
    public static string CrystalView = "CrystalView";

    public static string ExpMax = "ExpMax";

    public static string HPMax = "HPMax";

    public static string MPMax = "MPMax";
}
