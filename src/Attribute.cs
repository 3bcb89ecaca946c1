public class Attribute
{
    public const int FIRE = 1;
    public const int WATER = 2;
    public const int WOOD = 3;
    public const int LIGHT = 4;
    public const int DARK = 5;
}
