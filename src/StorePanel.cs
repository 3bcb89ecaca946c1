/*
 * Each time the panel is enabled, it sets its IsPanelsOnBoard flag and adds one StoreItemCard per
 * store-table entry in sorted key order; disabling the panel clears the flag.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The store: one StoreItemCard per entry of the store table, in key order.
/// </summary>
public class StorePanel : MonoBehaviour
{
    public static bool isItemStoreSelected;

    public GameObject storeItemCard;

    void OnEnable()
    {
        IsPanelsOnBoard.storePanel = true;

        Hashtable storeTable = MainDatabase.getInstance().getEStoreTable();
        ArrayList storeKeyList = new ArrayList(storeTable.Keys);
        // Hashtable enumeration order is unspecified, so the keys are copied and sorted to give
        // the cards a stable order.
        storeKeyList.Sort();
        foreach (string key in storeKeyList)
        {
            GameObject card = Instantiate(storeItemCard, this.transform, false);
            card.GetComponent<StoreItemCard>().SetCard(key, (EStoreConfig)storeTable[key]);
        }
    }

    void OnDisable()
    {
        IsPanelsOnBoard.storePanel = false;
    }
}
