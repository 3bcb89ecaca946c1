/// <summary>
/// String constants for board fields such as image URL, type, title, description and start time
/// parts, each value equal to its field name. They are public static but not readonly, so any code
/// can reassign them.
/// </summary>
public class EBoardTag {

    public static string EBoardImageUrl = "EBoardImageUrl";

    public static string EBoardType = "EBoardType";

    public static string ETitle = "ETitle";

    public static string EDescription = "EDescription";

    public static string ETime = "ETime";

    public static string EBoardStartMonth = "EBoardStartMonth";
    public static string EBoardStartDay = "EBoardStartDay";
    public static string EBoardStartWeekDay = "EBoardStartWeekDay";
    public static string EBoardStartHour = "EBoardStartHour";
    public static string EBoardStartMin = "EBoardStartMin";
    public static string EBoardContinuedTime = "EBoardContinuedTime";

}
