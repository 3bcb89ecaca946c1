/// <summary>
/// Amounts granted by the item rewards. RADAR_TIMES is the crystal coins (EItem99999) a finished
/// radar ad gives.
/// </summary>
public class ItemUseCase
{
    public const int RADAR_TIMES = 10;
}
