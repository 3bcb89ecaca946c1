// Plain stand-in for the Android Wi-Fi scanner plugin. (Skeleton; see issue "Radar and crystals".)
public class Android_Import
{
    private static readonly Android_Import instance = new Android_Import();

    public static Android_Import getInstance()
    {
        return instance;
    }

    public void startWiFiFunction()
    {
    }

    public void inRadarScene()
    {
    }
}
