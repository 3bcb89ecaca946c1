public class ItemUseCase
{
    public const int RADAR_TIMES = 1;
}
