/// <summary>
/// Five string constants, each equal to its field name; the three ECrystalExisterLevel keys differ
/// only in their final digit.
/// </summary>
public class EGamePointConfigTag {
    public static string ECrystalTouch = "ECrystalTouch";

    public static string ECrystalItem = "ECrystalItem";

    public static string ECrystalExisterLevel1 = "ECrystalExisterLevel1";

    public static string ECrystalExisterLevel2 = "ECrystalExisterLevel2";

    public static string ECrystalExisterLevel3 = "ECrystalExisterLevel3";

}
