using UnityEngine;

public class QuitGamePanel : MonoBehaviour
{
    public void ClosePanel()
    {
    }
}
