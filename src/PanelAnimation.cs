using UnityEngine;

public class PanelAnimation : MonoBehaviour
{
    public void ClosePanel()
    {
    }
}
