// Plain stand-in for the Android Wi-Fi scanner plugin. Once started it "scans" every ScanPeriod
// seconds of the simulated clock and sends the scan, as the plugin's UnitySendMessage would, to
// receiveWiFiObjectArrayList on every active script that has it. The scan is the setting
// GAME_WIFI_SCAN, "MAC,level;MAC,level..." (level 0-10); unset or empty: nothing is sent.
// inRadarScene() makes the next scan come on the next frame.
using System;
using System.Reflection;
using UnityEngine;

public class Android_Import
{
    private static readonly Android_Import instance = new Android_Import();

    private WiFiScanner scanner;

    public static Android_Import getInstance()
    {
        return instance;
    }

    public void startWiFiFunction()
    {
        if (scanner != null) return;
        GameObject go = new GameObject("Android_Import");
        UnityEngine.Object.DontDestroyOnLoad(go);
        scanner = go.AddComponent<WiFiScanner>();
    }

    public void inRadarScene()
    {
        if (scanner != null) scanner.ScanSoon();
    }

    private class WiFiScanner : MonoBehaviour
    {
        private const float ScanPeriod = 10f;

        private void Awake()
        {
            InvokeRepeating("Scan", ScanPeriod, ScanPeriod);
        }

        public void ScanSoon()
        {
            Invoke("Scan", 0f);
        }

        private void Scan()
        {
            string scan = Environment.GetEnvironmentVariable("GAME_WIFI_SCAN");
            if (string.IsNullOrEmpty(scan)) return;
            foreach (MonoBehaviour script in Loop.Active<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod("receiveWiFiObjectArrayList",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                if (m != null) Messages.Call(m, script, new object[] { scan });
            }
        }
    }
}
