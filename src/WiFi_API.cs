using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the last Wi-Fi scan that the plugin sent: one "MAC,level" entry per network, entries
/// separated by ';', e.g. "AA:BB:CC:DD:EE:01,7;AA:BB:CC:DD:EE:02,3"; the level runs from 0 to
/// CrystalConstant.MAX_SIGNAL_LEVEL.
/// </summary>
public class WiFi_API
{
    private static WiFi_API instance = new WiFi_API();

    private List<WiFiObject> visibleWiFiObjectList = new List<WiFiObject>();

    public static WiFi_API getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Replaces the list with the networks of this scan, in scan order.
    /// </summary>
    public void receiveWiFiObjectArrayList(string message)
    {
        List<WiFiObject> list = new List<WiFiObject>();
        foreach (string entry in message.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split(',');
            WiFiObject wifi = new WiFiObject();
            wifi.mac = parts[0].Trim();
            wifi.signal_Level = int.Parse(parts[1].Trim());
            list.Add(wifi);
        }
        visibleWiFiObjectList = list;
    }

    public List<WiFiObject> getVisibleWiFiObjectList()
    {
        return visibleWiFiObjectList;
    }

    /// <summary>
    /// The level of that network in the last scan, case-insensitive; 0 when it was not seen.
    /// </summary>
    public int getSpecifyWiFiSignalLevel(string mac)
    {
        foreach (WiFiObject wifi in visibleWiFiObjectList)
        {
            if (mac != null && wifi.mac.ToUpper() == mac.ToUpper())
            {
                return wifi.signal_Level;
            }
        }
        return 0;
    }
}
