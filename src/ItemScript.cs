using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the item bag, named by its item id so the discard panel can find it.
/// </summary>
public class ItemScript : MonoBehaviour
{
    public string itemID;
    public string itemName;
    public int amount;

    public Image itemImage;
    public Text itemNameText;
    public Text amountText;

    public void SetItemCard(string key, EItemConfig itemConfig, int amount)
    {
        name = key;
        itemID = key;
        itemName = itemConfig.A_IT_Name;
        itemImage.sprite = Resources.Load<Sprite>(itemConfig.A_IT_Image);
        itemNameText.text = itemName;
        SetAmount(amount);
    }

    public void SetAmount(int amount)
    {
        this.amount = amount;
        amountText.text = amount.ToString();
    }

    /// <summary>
    /// Opens the discard panel for this item, its amount limited to the count held.
    /// </summary>
    public void OnDiscardClick()
    {
        if (!IsPanelsOnBoard.discardItemPanel)
        {
            GameObject discardPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Item/DiscardPanel"), GameObject.Find("Menu Canvas").transform, false);
            DiscardItem discardItem = discardPanel.GetComponent<DiscardItem>();
            discardItem.itemID = itemID;
            discardItem.itemName = itemName;
            discardItem.amountMax = amount;
            discardItem.title.text = "你要丟棄 " + itemName + " 嗎?";
        }
    }

    /// <summary>
    /// Uses one of this item; it is spent only when Item_Skill applies an effect.
    /// </summary>
    public void OnUseClick()
    {
        if (Item_Skill.UseItem(itemID))
        {
            GameControler.GetItem(itemID, -1);
            GameObject.Find("ItemPanel").GetComponentInChildren<ItemPanel>().DrawItemAmount();
        }
    }

    public void DiscardItem(int amount)
    {
        GameControler.GetItem(itemID, -amount);
    }

    /// <summary>
    /// Keeps the contact details as the player's defaults and records them for this prize.
    /// </summary>
    public void SetRecord(string name, string address, string phone, string email)
    {
        MainDatabase.getInstance().getEPlayerInfoLogController().updatePlayerInfoLog(name, phone, address, email);
        MainDatabase.getInstance().getGPRewardInfoCollection().addEPlayerRewardInfo(itemID, name, address, phone, email);
    }
}
