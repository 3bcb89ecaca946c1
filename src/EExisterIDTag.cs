/// <summary>
/// Twenty-five string constants, EExister00001 through EExister00025, each holding its own field
/// name. They are static but neither const nor readonly, so an assignment anywhere would change the
/// value every later reader sees.
/// </summary>
public class EExisterIDTag {

    /// <summary>
    /// The number after the prefix always has five zero-padded digits and runs from 00001 to 00025
    /// with no gaps.
    /// </summary>
    public static string EExister00001 = "EExister00001";
    public static string EExister00002 = "EExister00002";
    public static string EExister00003 = "EExister00003";
    public static string EExister00004 = "EExister00004";
    public static string EExister00005 = "EExister00005";
    public static string EExister00006 = "EExister00006";
    public static string EExister00007 = "EExister00007";
    public static string EExister00008 = "EExister00008";
    public static string EExister00009 = "EExister00009";
    public static string EExister00010 = "EExister00010";
    public static string EExister00011 = "EExister00011";
    public static string EExister00012 = "EExister00012";
    public static string EExister00013 = "EExister00013";
    public static string EExister00014 = "EExister00014";
    public static string EExister00015 = "EExister00015";
    public static string EExister00016 = "EExister00016";
    public static string EExister00017 = "EExister00017";
    public static string EExister00018 = "EExister00018";
    public static string EExister00019 = "EExister00019";
    public static string EExister00020 = "EExister00020";
    public static string EExister00021 = "EExister00021";
    public static string EExister00022 = "EExister00022";
    public static string EExister00023 = "EExister00023";
    public static string EExister00024 = "EExister00024";
    public static string EExister00025 = "EExister00025";

}
