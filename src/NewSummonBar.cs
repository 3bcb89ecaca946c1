using UnityEngine;

public class NewSummonBar : MonoBehaviour
{
    public static bool run;

    public static void DrawDifficulty(int difficulty)
    {
    }

    public static string GetPointerColor()
    {
        return "SummonBarR";
    }

    public bool ChangeSpeed(int value, float seconds)
    {
        return false;
    }

    public bool ChangeDifficulty(int value, float seconds)
    {
        return false;
    }
}
