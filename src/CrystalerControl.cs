using System.Collections;

public class CrystalerControl
{
    public void getDayOfWeekAttri()
    {
    }

    public void addRandomCrystaler(ArrayList crystalObjectList)
    {
    }
}
