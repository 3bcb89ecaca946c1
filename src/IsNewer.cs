public class IsNewer
{
    public const int NEWER = 1;
}
