// Plain stand-in for the Facebook share plugin: a share always succeeds, and the callback runs on a
// later frame, as the plugin's answer would.
using System;
using UnityEngine;

public class FB_Function
{
    private static readonly FB_Function instance = new FB_Function();

    public static FB_Function getInstance()
    {
        return instance;
    }

    public void share(string url, Action callback)
    {
        Debug.Log("Shared: " + url);
        if (callback != null) MainThread.Post(callback);
    }
}
