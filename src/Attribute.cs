/// <summary>
/// Values of EExisterConfig.SummonAttribute; each matches one evolution material, FIRE the first
/// (EItem00023) to DARK the last (EItem00027).
/// </summary>
public class Attribute
{
    public const int FIRE = 1;
    public const int WATER = 2;
    public const int WOOD = 3;
    public const int LIGHT = 4;
    public const int DARK = 5;
}
