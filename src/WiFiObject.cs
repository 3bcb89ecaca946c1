/// <summary>
/// One network of a Wi-Fi scan: its MAC and its signal level.
/// </summary>
public class WiFiObject
{
    public string mac;
    public int signal_Level;
}
