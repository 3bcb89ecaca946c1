using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The summon's time limit. Counts leftTime down while run is true; at 0 it stops and the summon
/// fails through TargetCanvas's playFail. Static so items, skills and the retry can add time.
/// </summary>
public class Timer : MonoBehaviour
{
    public static double leftTime;
    public static bool run;
    public Text timerText;

    void Update()
    {
        if (run)
        {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
            {
                // Held at 0, so a retry's AddTime(30) gives exactly 30 seconds.
                leftTime = 0;
                run = false;
                GameObject.Find("TargetCanvas").GetComponent<TargetCanvas>().playFail = true;
            }
        }
        timerText.text = leftTime.ToString("0.00");
    }

    public static void AddTime(double seconds)
    {
        leftTime += seconds;
    }
}
