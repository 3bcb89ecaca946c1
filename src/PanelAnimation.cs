using System.Reflection;
using UnityEngine;

/// <summary>
/// The close animation of a menu panel. The panel drops Unity's "(Clone)" suffix so the back key
/// can find it by name, and its IsPanelsOnBoard flag is the one named after it (e.g. "MapPanel"
/// gives mapPanel), cleared when the panel goes away.
/// </summary>
public class PanelAnimation : MonoBehaviour
{
    Animation anime;

    void OnEnable()
    {
        gameObject.name = gameObject.name.Replace("(Clone)", "");
        anime = GetComponent<Animation>();
    }

    void Update()
    {
        if (anime.clip.name == "PanelDisappear" && !anime.isPlaying)
        {
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        FieldInfo flag = typeof(IsPanelsOnBoard).GetField(char.ToLower(name[0]) + name.Substring(1));
        if (flag != null)
        {
            flag.SetValue(null, false);
        }
    }

    /// <summary>
    /// Plays the disappear clip; the panel is destroyed once it has played.
    /// </summary>
    public void ClosePanel()
    {
        anime.clip = anime.GetClip("PanelDisappear");
        anime.Play();
    }
}
