/// <summary>
/// Twenty-seven string constants, EItem00001 through EItem00027, each equal to its own field name.
/// They are static but neither readonly nor const, so a value can be reassigned at run time.
/// </summary>
public class EItemIDTag {

    /// <summary>
    /// Numbering starts at 00001 and runs with five zero-padded digits, without gaps, up to 00027.
    /// </summary>
    public static string EItem00001 = "EItem00001";
    public static string EItem00002 = "EItem00002";
    public static string EItem00003 = "EItem00003";
    public static string EItem00004 = "EItem00004";
    public static string EItem00005 = "EItem00005";
    public static string EItem00006 = "EItem00006";
    public static string EItem00007 = "EItem00007";
    public static string EItem00008 = "EItem00008";
    public static string EItem00009 = "EItem00009";
    public static string EItem00010 = "EItem00010";
    public static string EItem00011 = "EItem00011";
    public static string EItem00012 = "EItem00012";
    public static string EItem00013 = "EItem00013";
    public static string EItem00014 = "EItem00014";
    public static string EItem00015 = "EItem00015";
    public static string EItem00016 = "EItem00016";
    public static string EItem00017 = "EItem00017";
    public static string EItem00018 = "EItem00018";
    public static string EItem00019 = "EItem00019";
    public static string EItem00020 = "EItem00020";
    public static string EItem00021 = "EItem00021";
    public static string EItem00022 = "EItem00022";
    public static string EItem00023 = "EItem00023";
    public static string EItem00024 = "EItem00024";
    public static string EItem00025 = "EItem00025";
    public static string EItem00026 = "EItem00026";
    public static string EItem00027 = "EItem00027";

}
