/*
 * Shows and grants the contents of a surprise reward. SetBonusItems builds one card per reward
 * entry under content, credits each entry through GameControler, then logs the claim for the given
 * owner. IsPanelsOnBoard.bonusItemPanel stays raised while the panel is up and is cleared in
 * OnDisable, which also runs when OK destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BonusItemPanel : MonoBehaviour
{
    public Text title;
    public GameObject content;
    public GameObject dailyItemCard;
    public GameObject gpBuyInfoInput;

    ESurpriseRewardConfig spConfig;
    public void SetBonusItems(ESurpriseRewardConfig spConfig,string owner)
    {
        name = "BonusItemPanel";
        IsPanelsOnBoard.bonusItemPanel = true;
        this.spConfig = spConfig;
        Hashtable hashtable = spConfig.ESurpriseRewardContent;
        // Cards appear in the Hashtable's enumeration order, and the two special keys go to GP and
        // coin totals instead of the item inventory.
        foreach (DictionaryEntry item in hashtable)
        {
            GameObject itemCard = Instantiate(dailyItemCard, content.transform, false);
            EItemConfig eItemConfig = MainDatabase.getInstance().getEItemConfig(item.Key.ToString());
            itemCard.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(eItemConfig.A_IT_Image);
            itemCard.GetComponentInChildren<Text>().text = eItemConfig.A_IT_Name + " x" + item.Value;

            switch (item.Key.ToString())
            {
                case "EItem20000":
                    GameControler.GainGp(int.Parse(item.Value.ToString()));
                    break;
                case "EItem99999":
                    GameControler.GainCoin(int.Parse(item.Value.ToString()));
                    break;
                default: //一般道具
                    GameControler.GetItem(item.Key.ToString(), int.Parse(item.Value.ToString()));
                    break;
            }
        }

        // The claim is logged only after the loop finishes, with a count of 1. If int.Parse throws
        // partway through, earlier entries stay granted and nothing is logged.
        MainDatabase.getInstance().getESurpriseRewardLogController().addESurpriseRewardOwnerLog(
            spConfig.ESurpriseRewardUnit, spConfig.ESurpriseRewardID,1,owner);
    }

    private void OnDisable()
    {
        IsPanelsOnBoard.bonusItemPanel = false;
    }

    public void OK()
    {
        Destroy(gameObject);
    }
}
