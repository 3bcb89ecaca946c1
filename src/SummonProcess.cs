using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The summon's energy: taps and skills add to it, it drains while energyDecrease is true, and
/// reaching energyFull is a success through TargetCanvas's playSucess.
/// </summary>
public class SummonProcess : MonoBehaviour
{
    public int energyFull;
    public bool energyDecrease;
    public Text processText;
    public Image processImage;

    private float energy = 0;
    /// <summary>
    /// Percentage of the drain; ChangeDecressSpeed lowers it for a while, e.g. 50 halves it.
    /// </summary>
    private int decreaseRatio = 100;
    private bool isDecreaseRatioChange = false;

    void Update()
    {
        if (energyDecrease && energy > 0)
        {
            // Drains Base_ReduceProcess percent of energyFull per second, scaled by decreaseRatio.
            energy -= (float)(energyFull * MainDatabase.getInstance().getEPlayActionConfig().Base_ReduceProcess * 0.01 * decreaseRatio * 0.01) * Time.deltaTime;
            if (energy < 0)
            {
                energy = 0;
            }
        }
        DrawProcess();
    }

    public void GainEnergy(int energy)
    {
        // Only the gain that first fills the bar is a success; more energy on a full bar is not.
        if (this.energy < energyFull && this.energy + energy >= energyFull)
        {
            GameObject.Find("TargetCanvas").GetComponent<TargetCanvas>().playSucess = true;
        }
        this.energy = Mathf.Clamp(this.energy + energy, 0, energyFull);
        DrawProcess();
    }

    /// <summary>
    /// Slows the drain by value percent for the given seconds; returns false while an earlier
    /// change is still running.
    /// </summary>
    public bool ChangeDecressSpeed(int value, float seconds)
    {
        if (!isDecreaseRatioChange)
        {
            isDecreaseRatioChange = true;
            decreaseRatio = 100 - value;
            Invoke("DecreaseRatioRevert", seconds);
            return true;
        }
        return false;
    }

    private void DecreaseRatioRevert()
    {
        decreaseRatio = 100;
        isDecreaseRatioChange = false;
    }

    private void DrawProcess()
    {
        processImage.fillAmount = energy / energyFull;
        processText.text = (int)(processImage.fillAmount * 100) + "%";
    }
}
