using UnityEngine;

public class WaveConotrolScript : MonoBehaviour
{
    public void setVisible()
    {
    }

    public void setInvisible()
    {
    }
}
