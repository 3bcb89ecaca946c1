using UnityEngine;

public class ItemPanel : MonoBehaviour
{
    public static int CountItem()
    {
        return 0;
    }

    public void DrawItemAmount()
    {
    }
}
