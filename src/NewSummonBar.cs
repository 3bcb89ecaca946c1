using UnityEngine;

/// <summary>
/// The summon's timing bar. While run is true the pointer sweeps back and forth along the bar (x
/// from -1 to 1); the zones round the centre are red, orange and yellow, the rest green. The
/// difficulty (0 to 3, from DrawDifficulty, shifted by ChangeDifficulty) narrows the zones.
/// </summary>
public class NewSummonBar : MonoBehaviour
{
    public static bool run;
    /// <summary>
    /// The red, orange and yellow zones, centred on the bar; each is drawn as wide as its zone.
    /// </summary>
    public Transform[] zones;
    public Transform pointer;

    // Half-widths of the red, orange and yellow zones, one row per difficulty.
    private static readonly float[,] zoneWidths = { { 0.2f, 0.4f, 0.6f }, { 0.15f, 0.3f, 0.5f }, { 0.1f, 0.22f, 0.4f }, { 0.06f, 0.15f, 0.3f } };
    private static readonly string[] zoneColors = { "SummonBarR", "SummonBarO", "SummonBarY" };
    private static NewSummonBar summonBar;
    private static int difficulty;
    private int difficultyChange = 0;
    private bool isDifficultyChange = false;
    private int speedRatio = 100;
    private bool isSpeedChange = false;
    private float position = -1;
    private float direction = 1;

    void Awake()
    {
        summonBar = this;
        // A new summon starts on bar 0, the bar TargetCanvas's starting level 10 uses.
        difficulty = 0;
        Draw();
    }

    void Update()
    {
        if (run)
        {
            // Base_PointSpeed sweeps of the whole bar per second, scaled by speedRatio percent.
            position += direction * 2 * (float)MainDatabase.getInstance().getEPlayActionConfig().Base_PointSpeed * speedRatio * 0.01f * Time.deltaTime;
            if (position > 1)
            {
                position = 2 - position;
                direction = -1;
            }
            else if (position < -1)
            {
                position = -2 - position;
                direction = 1;
            }
            pointer.localPosition = new Vector3(position, 0, 0);
        }
    }

    public static void DrawDifficulty(int difficulty)
    {
        NewSummonBar.difficulty = difficulty;
        summonBar.Draw();
    }

    /// <summary>
    /// The name of the zone under the pointer: "SummonBarR", "SummonBarO", "SummonBarY" or
    /// "SummonBarG".
    /// </summary>
    public static string GetPointerColor()
    {
        float distance = Mathf.Abs(summonBar.position);
        for (int i = 0; i < zoneColors.Length; i++)
        {
            if (distance <= zoneWidths[summonBar.getDifficulty(), i])
            {
                return zoneColors[i];
            }
        }
        return "SummonBarG";
    }

    /// <summary>
    /// Slows the pointer by value percent for the given seconds; returns false while an earlier
    /// change is still running.
    /// </summary>
    public bool ChangeSpeed(int value, float seconds)
    {
        if (!isSpeedChange)
        {
            isSpeedChange = true;
            speedRatio = 100 - value;
            Invoke("SpeedRevert", seconds);
            return true;
        }
        return false;
    }

    private void SpeedRevert()
    {
        speedRatio = 100;
        isSpeedChange = false;
    }

    /// <summary>
    /// Adds value to the difficulty for the given seconds (a negative value makes it easier);
    /// returns false while an earlier change is still running.
    /// </summary>
    public bool ChangeDifficulty(int value, float seconds)
    {
        if (!isDifficultyChange)
        {
            isDifficultyChange = true;
            difficultyChange = value;
            Invoke("DifficultyRevert", seconds);
            Draw();
            return true;
        }
        return false;
    }

    private void DifficultyRevert()
    {
        difficultyChange = 0;
        isDifficultyChange = false;
        Draw();
    }

    private int getDifficulty()
    {
        return Mathf.Clamp(difficulty + difficultyChange, 0, 3);
    }

    private void Draw()
    {
        for (int i = 0; i < zones.Length; i++)
        {
            zones[i].localScale = new Vector3(zoneWidths[getDifficulty(), i], 1, 1);
        }
    }
}
