public class WiFiObject
{
    public string mac;
    public int single_Level;
}
