using UnityEngine;

/// <summary>
/// A sonar sweep on the radar ("Sonar Map Scanner", "Sonar Crystal Scanner"), shown while no
/// crystal is awake.
/// </summary>
public class WaveConotrolScript : MonoBehaviour
{
    public void setVisible()
    {
        gameObject.SetActive(true);
    }

    public void setInvisible()
    {
        gameObject.SetActive(false);
    }
}
