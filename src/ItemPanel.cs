using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The item bag: one ItemScript card per item held, in key order.
/// </summary>
public class ItemPanel : MonoBehaviour
{
    public GameObject itemCard;

    private Hashtable cardHashtable = new Hashtable();

    /// <summary>
    /// The number of items held, all kinds together, read from the package, so it needs no open
    /// bag. Callers compare it with EItemPackageSize.
    /// </summary>
    public static int CountItem()
    {
        int count = 0;
        foreach (DictionaryEntry pair in MainDatabase.getInstance().getEPlayerItemPackage())
        {
            count += Convert.ToInt32(pair.Value);
        }
        return count;
    }

    void OnEnable()
    {
        IsPanelsOnBoard.itemPanel = true;

        Hashtable itemPackage = MainDatabase.getInstance().getEPlayerItemPackage();
        ArrayList itemKeyList = new ArrayList(itemPackage.Keys);
        itemKeyList.Sort();
        foreach (string key in itemKeyList)
        {
            int amount = Convert.ToInt32(itemPackage[key]);
            if (amount > 0)
            {
                GameObject card = Instantiate(itemCard, this.transform, false);
                card.GetComponent<ItemScript>().SetItemCard(key, MainDatabase.getInstance().getEItemConfig(key), amount);
                cardHashtable.Add(key, card);
            }
        }
    }

    /// <summary>
    /// Shows each card's count as the package holds it now; a card whose item is all gone is
    /// removed.
    /// </summary>
    public void DrawItemAmount()
    {
        foreach (string key in new ArrayList(cardHashtable.Keys))
        {
            GameObject card = (GameObject)cardHashtable[key];
            int amount = Convert.ToInt32(MainDatabase.getInstance().getEPlayerItemPackage()[key]);
            if (amount > 0)
            {
                card.GetComponent<ItemScript>().SetAmount(amount);
            }
            else
            {
                cardHashtable.Remove(key);
                Destroy(card);
            }
        }
    }

    void OnDisable()
    {
        IsPanelsOnBoard.itemPanel = false;
    }
}
