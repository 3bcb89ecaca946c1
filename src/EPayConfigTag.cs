/// <summary>
/// Five string constants; the values of E_Description, E_Target and E_Url match those in
/// EStoreConfigTag.
/// </summary>
public class EPayConfigTag {
    public static string E_CrystalCoin = "E_CrystalCoin";

    public static string E_Description = "E_Description";

    public static string E_Pay = "E_Pay";

    public static string E_Target = "E_Target";

    public static string E_Url = "E_Url";
}
