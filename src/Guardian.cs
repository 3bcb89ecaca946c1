using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guardian portrait. Holds the current guardian for every script; clearing isGuardianSet makes
/// it load the guardian again from the player's condition and redraw the portrait.
/// </summary>
public class Guardian : MonoBehaviour
{
    public static EExisterConfig guardian;
    public static string guardianKey;
    public static bool isGuardianSet = false;

    void Update()
    {
        if (!isGuardianSet && MainDatabase.getInstance().isReady())
        {
            guardianKey = MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID;
            guardian = MainDatabase.getInstance().getExisterConfig(guardianKey);
            GetComponent<Image>().sprite = Resources.Load<Sprite>(guardian.SummonImage);
            isGuardianSet = true;
        }
    }
}
