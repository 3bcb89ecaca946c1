/// <summary>
/// Store configuration field names.
/// </summary>
public class EStoreConfigTag {
    public static string E_Cost = "E_Cost";

    public static string E_Count = "E_Count";

    public static string E_Description = "E_Description";

    public static string E_Target = "E_Target";

    public static string E_Url = "E_Url";
}
