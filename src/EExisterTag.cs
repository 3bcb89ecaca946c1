/// <summary>
/// Sixteen string constants for summon fields, from capacity and image through evolution and drop
/// props, each value equal to its field name. Like the other tag classes, they are mutable static
/// fields rather than const.
/// </summary>
public class EExisterTag {
    public static string SummonCapacity = "SummonCapacity";
    public static string SummonImage = "SummonImage";
    public static string SummonName = "SummonName";
    /// <summary>
    /// SummonPara1 to SummonPara3 are three separate keys that differ only in the final digit.
    /// </summary>
    public static string SummonPara1 = "SummonPara1";
    public static string SummonPara2 = "SummonPara2";
    public static string SummonPara3 = "SummonPara3";
    public static string SummonSkill = "SummonSkill";
    public static string SummonTime = "SummonTime";
    public static string SummonDifficult = "SummonDifficult";
    public static string SummonAttribute = "SummonAttribute";
    public static string SummonRace = "SummonRace";
    public static string SummonDescription = "SummonDescription";
    public static string SummonStory = "SummonStory";
    public static string SummonEvolutionNext = "SummonEvolutionNext";
    public static string SummonEvolutionItem = "SummonEvolutionItem";
    public static string SummonDropProps = "SummonDropProps";

}
