/*
 * Turns the player's latitude and longitude from PlayerLocationService into string keys, one per
 * 0.01-degree cell and one, prefixed "@Group_", per 0.03-degree cell, with dots replaced by
 * dashes.
 */
using UnityEngine;
using System;

public class GPSUtility {
    public GPSUtility() { }

    public static string getLocationSingleString()
    {
        float lat = PlayerLocationService.loc.lat_d;
        float lon = PlayerLocationService.loc.lon_d;

        string Lat = (Math.Floor(lat * 100) / 100).ToString().Replace(".", "-");
        string Lon = (Math.Floor(lon * 100) / 100).ToString().Replace(".", "-");

        return Lat + "_" + Lon;
    }

    public static string getLocationGroupString()
    {
        float lat = PlayerLocationService.loc.lat_d;
        float lon = PlayerLocationService.loc.lon_d;

        // Example: 25.0478 floors to 2504, then 2504/3 floors to 834, and 834×3 = 2502, giving
        // "25-02".
        string Lat = ((Math.Floor(Math.Floor(lat * 100) / 3) * 3) / 100).ToString().Replace(".", "-");
        string Lon = ((Math.Floor(Math.Floor(lon * 100) / 3) * 3) / 100).ToString().Replace(".", "-");

        return "@Group_" + Lat + "_" + Lon;
    }

}
