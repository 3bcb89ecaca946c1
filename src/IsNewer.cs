/// <summary>
/// The value of EPlayerIsNewer for a player who has not finished the tutorial.
/// </summary>
public class IsNewer
{
    public const int NEWER = 1;
}
