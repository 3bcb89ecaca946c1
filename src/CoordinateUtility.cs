using System;

public class CoordinateUtility
{
    private const double EARTH_RADIUS = 6378.137;

    /// <summary>
    /// The great-circle distance in km between two points given in degrees (haversine); e.g. 0.001
    /// degree of latitude is about 0.11 km.
    /// </summary>
    public static double GetDistance_Google(double lat1, double lng1, double lat2, double lng2)
    {
        double radLat1 = lat1 * Math.PI / 180.0;
        double radLat2 = lat2 * Math.PI / 180.0;
        double a = radLat1 - radLat2;
        double b = (lng1 - lng2) * Math.PI / 180.0;
        double s = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
        return s * EARTH_RADIUS;
    }
}
