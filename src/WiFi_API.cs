using System.Collections.Generic;

public class WiFi_API
{
    private static WiFi_API instance = new WiFi_API();

    public static WiFi_API getInstance()
    {
        return instance;
    }

    public void receiveWiFiObjectArrayList(string message)
    {
    }

    public List<WiFiObject> getVisibleWiFiObjectlList()
    {
        return new List<WiFiObject>();
    }

    public int getSpecifyWiFiSingleLevel(string mac)
    {
        return 0;
    }
}
