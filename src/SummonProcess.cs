using UnityEngine;

public class SummonProcess : MonoBehaviour
{
    public int energyFull;
    public bool energyDecrease;

    public void GainEnergy(int energy)
    {
    }

    public bool ChangeDecressSpeed(int value, float seconds)
    {
        return false;
    }
}
