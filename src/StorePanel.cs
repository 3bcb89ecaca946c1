using UnityEngine;

public class StorePanel : MonoBehaviour
{
    public static bool isItemStoreSelected;
}
