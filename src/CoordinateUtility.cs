public class CoordinateUtility
{
    public static double GetDistance_Google(double lat1, double lng1, double lat2, double lng2)
    {
        return 0;
    }
}
