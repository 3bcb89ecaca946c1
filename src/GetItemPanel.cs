/*
 * Lists received items as cards and grants each one to the player in the same pass. Each Set
 * method titles the panel, spawns an itemCard under content for each entry, and routes the entry
 * through GetItem. GetItem sends two IDs to the game point and coin totals and every other ID to
 * the inventory. Some modes raise the dailyRewardPanel or bonusItemPanel flag, and OnDisable
 * clears both.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GetItemPanel : MonoBehaviour {

    public Text title;
    public GameObject content;
    public GameObject itemCard;

    public void SetDailyReward () {
        this.name = "DailyReward";
        IsPanelsOnBoard.dailyRewardPanel   = true;
        // The login counters are updated before EContiLoginDay is read, so the title and the
        // reward use a day count that includes this login.
        MainDatabase.getInstance().getEPlayerInfoController().update_ETotalLoginDay();
        MainDatabase.getInstance().getEPlayerInfoController().update_EContiLoginDay();
        MainDatabase.getInstance().getEPlayerInfoController().update_ELastLoginTime();

        int continueLogin = MainDatabase.getInstance().getEPlayerInfo().EContiLoginDay;
        title.text = "連續第" + continueLogin + "天登入，獲得獎勵道具：";
        // Rewards cycle through ten configs: day 13 uses config 3, while days 10 and 20 give 0,
        // which is mapped to config 10.
        int count = continueLogin % 10;
        if (count == 0) {
            count = 10;
        }
        EDailyRewardConfig dailyRewardConfig = MainDatabase.getInstance().getEDailyRewardConfig(count);
        foreach (DictionaryEntry pair in dailyRewardConfig.RewardHashtable){
            // item card - id, icon, name, amount
            GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
            // Each entry is shown and then granted. int.Parse in the grant throws on a value that
            // is not an integer, after that entry's card has already been created.
            EItemConfig item = MainDatabase.getInstance().getEItemConfig (pair.Key.ToString ());
            // GetComponentInChildren also checks the card root itself, so the first Image or Text
            // found in that hierarchy receives the icon or label.
            itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
            itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x" + pair.Value;

            // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
            GetItem(pair.Key.ToString(), int.Parse(pair.Value.ToString()));
        }


    }

    public void SetDailyShare(){
        this.name = "DailySharePanel";
        title.text = "每日分享，送你大獎：";
        // Unlike the daily reward, this mode raises no panel flag.
        foreach (DictionaryEntry pair in MainDatabase.getInstance().getEDailyShareRewardTableConfig().getEDailyShareReward()){
            // item card - id, icon, name, amount
            GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
            EItemConfig item = MainDatabase.getInstance().getEItemConfig (pair.Key.ToString ());
            itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
            itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x " + pair.Value.ToString();

            // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
            GetItem(pair.Key.ToString(), int.Parse(pair.Value.ToString()));
        }
    }

    public void SetSummonSucceed(Hashtable gettedItemTable){
        this.name = "SummonSucceed";
        title.text = "召喚成功，獲得到具：";
        foreach (DictionaryEntry pair in gettedItemTable){
            // item card - id, icon, name, amount
            GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
            EItemConfig item = MainDatabase.getInstance().getEItemConfig (pair.Key.ToString ());
            itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
            itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x " + pair.Value.ToString();

            // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
            GetItem(pair.Key.ToString(), int.Parse(pair.Value.ToString()));
        }
    }

    public void SetDrawItem(ESurpriseRewardConfig spConfig, string owner){
        this.name = "DrawItem";
        IsPanelsOnBoard.bonusItemPanel = true;
        title.text = "獲得道具：";
        // Every entry of the drawn reward is granted before one ownership record is added for the
        // whole draw.
        foreach (DictionaryEntry pair in spConfig.ESurpriseRewardContent){
            // item card - id, icon, name, amount
            GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
            EItemConfig item = MainDatabase.getInstance().getEItemConfig (pair.Key.ToString ());
            itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
            itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x" + pair.Value;

            // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
            GetItem(pair.Key.ToString(), int.Parse(pair.Value.ToString()));
        }
        // The log entry counts one draw and stores owner, which GamePointCard passes as its reward
        // unit.
        MainDatabase.getInstance().getESurpriseRewardLogController().addESurpriseRewardOwnerLog(spConfig.ESurpriseRewardUnit, spConfig.ESurpriseRewardID, 1,owner);

    }

    /// <summary>
    /// Single-item form of the overload below; both grant through the same GetItem routing.
    /// </summary>
    public void SetNormalGetItem(string itemID, int amount){
        this.name = "NormalGetItem";
        IsPanelsOnBoard.bonusItemPanel = true;
        title.text = "獲得道具：";
        // item card - id, icon, name, amount
        GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
        EItemConfig item = MainDatabase.getInstance ().getEItemConfig (itemID);
        itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
        itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x " + amount;

        // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
        GetItem (itemID, amount);
    }

    public void SetNormalGetItem(Hashtable gettedItemTable){
        this.name = "NormalGetItem";
        IsPanelsOnBoard.bonusItemPanel = true;
        title.text = "獲得道具：";
        foreach (DictionaryEntry pair in gettedItemTable){
            // item card - id, icon, name, amount
            GameObject itemCardClone = Instantiate (itemCard, content.transform,false);
            EItemConfig item = MainDatabase.getInstance().getEItemConfig (pair.Key.ToString ());
            itemCardClone.GetComponentInChildren<Image> ().sprite = Resources.Load<Sprite> (item.A_IT_Image);
            itemCardClone.GetComponentInChildren<Text> ().text = item.A_IT_Name + " x " + pair.Value.ToString();

            // 叫玩家身上拿到對應的道具(金幣或遊戲點數或一般道具的方法)
            GetItem(pair.Key.ToString(), int.Parse(pair.Value.ToString()));
        }
    }

    private void GetItem (string id, int value) {
        // For example, (EItem99999, 100) adds 100 coins through GainCoin, while any ID not matched
        // here goes to GameControler.GetItem as an inventory item.
        switch (id) {
        case "EItem20000":
            GameControler.GainGp (value);
            break;
        case "EItem99999":
            GameControler.GainCoin (value);
            break;
        default:
            GameControler.GetItem (id, value);
            break;
        }
    }



    /// <summary>
    /// Both flags are cleared whichever Set method was used, including modes that never raised
    /// them.
    /// </summary>
    void OnDisable(){
        IsPanelsOnBoard.dailyRewardPanel = false;
        IsPanelsOnBoard.bonusItemPanel = false;
    }

    /// <summary>
    /// Destroying the object also triggers OnDisable, which clears the flags.
    /// </summary>
    public void OK () {
        Destroy(this.gameObject);
    }
}
