/*
 * Grants the daily login reward as soon as the panel is enabled. It updates the player's login
 * counters, picks a reward tier from the consecutive-day count, shows one card per reward entry
 * and credits each entry through GameControler. IsPanelsOnBoard.dailyRewardPanel marks the panel
 * as shown until OnDisable, which also runs when OK destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class DailyReward : MonoBehaviour
{
    public Text title;
    public GameObject content;
    public GameObject dailyItemCard;


    int loginDays;
    EItemConfig item;

    void OnEnable()
    {
        name = "DailyReward";
        IsPanelsOnBoard.dailyRewardPanel = true;
        // The three updates must run before EContiLoginDay is read, so that the title and the tier
        // use the updated count.
        MainDatabase.getInstance().getEPlayerInfoController().update_ETotalLoginDay();
        MainDatabase.getInstance().getEPlayerInfoController().update_EContiLoginDay();
        MainDatabase.getInstance().getEPlayerInfoController().update_ELastLoginTime();
        loginDays = MainDatabase.getInstance().getEPlayerInfo().EContiLoginDay;
        title.text = "連續第" + loginDays + "天登入，獲得獎勵道具：";
        // Tiers cycle through 1 to 10: day 23 gives 3, and day 20 gives 0, which is remapped to
        // 10.
        int rewardDay = loginDays % 10;
        if (rewardDay == 0)
        {
            rewardDay = 10;
        }
        EDailyRewardConfig config = MainDatabase.getInstance().getEDailyRewardConfig(rewardDay);
        foreach (DictionaryEntry item in config.RewardHashtable)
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
    }

    void OnDisable()
    {
        IsPanelsOnBoard.dailyRewardPanel = false;
    }

    public void OK()
    {
        Destroy(gameObject);
    }
}
