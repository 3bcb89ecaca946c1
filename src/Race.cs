/// <summary>
/// Values of EExisterConfig.SummonRace; CharacterInfo shows each by name and any other as unknown.
/// </summary>
public class Race
{
    public const int GOD = 1;
    public const int DEMON = 2;
    public const int DEVIL = 3;
    public const int ELF = 4;
    public const int IMAGINARYANIMAL = 5;
}
