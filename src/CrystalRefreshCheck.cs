/*
 * Confirmation popup: OK asks GuardianUnlock on the GuardianMask object to clear the crystal.
 * Either button plays the ItemPanelDisappear clip, and Update polls that clip until it stops, then
 * clears the crystalRefreshPanel flag and destroys the popup.
 */
using UnityEngine;

using UnityEngine.UI;

public class CrystalRefreshCheck : MonoBehaviour
{
    Animation anime;

    void OnEnable()
    {
        gameObject.name = "CrystalRefreshPanel";

        IsPanelsOnBoard.crystalRefreshPanel = true;

        anime = GetComponent<Animation>();
    }

    void Update()
    {
        if (anime.clip.name == "ItemPanelDisappear" && !anime.isPlaying)
        {
            IsPanelsOnBoard.crystalRefreshPanel = false;
            Destroy(gameObject);
        }
    }

    public void OK()
    {
        GameObject.Find("GuardianMask").GetComponent<GuardianUnlock>().implementClearCrystal();

        ClosePanel();
    }

    public void Cancel()
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        anime.clip = anime.GetClip("ItemPanelDisappear");
        anime.Play();
    }
}
