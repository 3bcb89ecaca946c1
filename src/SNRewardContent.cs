/// <summary>
/// One serial-number reward record. The counter collections only hold a field of this type, so no
/// member is needed here.
/// </summary>
public class SNRewardContent
{
}
