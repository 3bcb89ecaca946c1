using UnityEngine;

public class Timer : MonoBehaviour
{
    public static double leftTime;
    public static bool run;

    public static void AddTime(double seconds)
    {
    }
}
