using UnityEngine;

/// <summary>
/// The close animation of a dialog: Close plays "ItemPanelDisappear" and the dialog is destroyed
/// once it has played. The dialog's own script clears its IsPanelsOnBoard flag in OnDisable.
/// </summary>
public class ItemPanelAnimetion : MonoBehaviour
{
    Animation anime;

    void OnEnable()
    {
        anime = GetComponent<Animation>();
    }

    void Update()
    {
        if (anime.clip.name == "ItemPanelDisappear" && !anime.isPlaying)
        {
            Destroy(gameObject);
        }
    }

    public void Close()
    {
        anime.clip = anime.GetClip("ItemPanelDisappear");
        anime.Play();
    }
}
