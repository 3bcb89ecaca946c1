// Plain stand-ins for the device's GPS position as the location plugin publishes it
// (PlayerLocationService.loc and GameManager.player_lat/lng): read from the setting GAME_GPS,
// "latitude,longitude" in degrees (0,0 when unset).
using System;
using System.Globalization;

public class PlayerLocationService
{
    public class Location
    {
        public float lat_d;
        public float lon_d;
    }

    public static Location loc
    {
        get { return new Location { lat_d = (float)GameManager.player_lat, lon_d = (float)GameManager.player_lng }; }
    }
}

public class GameManager
{
    private static double Part(int index)
    {
        string setting = Environment.GetEnvironmentVariable("GAME_GPS");
        if (string.IsNullOrEmpty(setting)) return 0;
        return double.Parse(setting.Split(',')[index].Trim(), CultureInfo.InvariantCulture);
    }

    public static double player_lat
    {
        get { return Part(0); }
    }

    public static double player_lng
    {
        get { return Part(1); }
    }
}
