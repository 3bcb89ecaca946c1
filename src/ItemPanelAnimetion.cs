using UnityEngine;

public class ItemPanelAnimetion : MonoBehaviour
{
    public void Close()
    {
    }
}
