/*
 * Shows the player's nickname with an "@" prefix each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForScreenshot : MonoBehaviour
{
    public Text userName;

    private void OnEnable()
    {
        userName.text = "@" + MainDatabase.getInstance().getEPlayerInfo().ENickName;
    }
}
