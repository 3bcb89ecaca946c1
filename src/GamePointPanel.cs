/*
 * Builds the list of redeemable game point rewards each time the panel is enabled, and tears down
 * purchase panels when it is disabled. OnEnable destroys the cards from the previous enable, then
 * creates one GamePointCard per listed reward in sorted key order, keeping them in cardHashtable
 * by reward key. OnDisable closes an open GamePointBuyPanel or GPBuyInfoInput, locating each by
 * the object name it gives itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;  

public class GamePointPanel : MonoBehaviour {

    public GameObject gamePointCard;

    public Hashtable cardHashtable = new Hashtable();
    public Text medalAmountText;

    void OnEnable () {
        // initial
        IsPanelsOnBoard.gamePointPanel = true;
        // The total is read once per enable.
        medalAmountText.text = "持有數量: " + MainDatabase.getInstance().getEGamePoint().EGamePointTotal;


        // Cards from an earlier enable are dropped, so the list is built afresh.
        foreach (GameObject oldCard in cardHashtable.Values) {
            Destroy (oldCard);
        }
        cardHashtable.Clear();

        // 取得兌換清單
        Hashtable notCompleteGamePointReward = MainDatabase.getInstance().getEGamePointRewardTableConfig().getNotCompleteEGamePointRewardConfigHashtable();
        // 讀取兌換清單的兌換物品id
        MainDatabase.getInstance().getGPRewardInfoCollection().registerUpdateUI(() => updateCardUI());
        // Sorting the keys gives a stable card order, since Hashtable enumeration order is not
        // defined.
        ArrayList rewardKeyList = new ArrayList(notCompleteGamePointReward.Keys);
        rewardKeyList.Sort();
        foreach (string key in rewardKeyList){
            EGamePointRewardConfig rewardConfig = (EGamePointRewardConfig)notCompleteGamePointReward[key];
            int rewardTime = MainDatabase.getInstance().getEGamePointUseLogController().getEGamePointRewardTimes(rewardConfig.EGamePointRewardID);

            // A reward is left out when its limit is negative or its use count has reached the
            // limit; a limit of zero leaves it out for any count of zero or more.
            if(rewardConfig.EGamePointRewardGetOnce >= 0 && rewardTime < rewardConfig.EGamePointRewardGetOnce){

                // 兩者合計只能兌換兩次
                if (key == "EGamePointReward000001" || key == "EGamePointReward000002"){
                    int firstTimes =  MainDatabase.getInstance().getEGamePointUseLogController().getEGamePointRewardTimes("EGamePointReward000001");
                    int secondTimes = MainDatabase.getInstance().getEGamePointUseLogController().getEGamePointRewardTimes("EGamePointReward000002");
                    // For example, one use of each makes 2, so neither of the pair is listed
                    // again.
                    if(firstTimes + secondTimes >= 2){
                        continue;
                    }
                }


                // 獲得物品
                Hashtable actHashtable = rewardConfig.EGamePointRewardContent;
                // Rewards with empty content get no card.
                if (rewardConfig.EGamePointRewardContent.Count > 0) {
                    string itemKey = "EItem00001";
                    int amount = 0;
                    foreach (DictionaryEntry pair in actHashtable) {
                        itemKey = pair.Key.ToString ();
                        amount = Int32.Parse (pair.Value.ToString ());
                    }

                    bool isOnceItem = false;
                    bool isInfoRequire = false;
                    if(rewardConfig.EGamePointRewardInfoRequire == 1){
                        isInfoRequire = true;
                    }else{
                        isInfoRequire = false;
                    }
                    // 實例化兌換卡
                    GameObject card = Instantiate (gamePointCard, this.transform,false);
                    card.GetComponent<GamePointCard> ().SetCard (key, rewardConfig);
                    // Keys come from one Hashtable and the table was cleared above, so Add meets
                    // no duplicate key.
                    cardHashtable.Add(key, card);
                } 
            }
        }
    }

    public void updateCardUI(){
        foreach (DictionaryEntry pair in cardHashtable) {
            GameObject card = (GameObject)pair.Value;
            EGamePointRewardConfig rewardConfig = (EGamePointRewardConfig) MainDatabase.getInstance().getEGamePointRewardTableConfig().getNotCompleteEGamePointRewardConfigHashtable()[card.GetComponent<GamePointCard>().rewardID];
            int alreadyRewardTimes = MainDatabase.getInstance().getGPRewardInfoCollection().getGPRewardInfoCount(pair.Key.ToString());
        }
    }

    void OnDisable () {
        IsPanelsOnBoard.gamePointPanel =false;
        // These closes rely on GameObject.Find locating the panels by the names set in their
        // OnEnable; a panel with a different name would not be found.
        if(IsPanelsOnBoard.gamePointBuyPanel){
            GameObject.Find("GamePointBuyPanel").GetComponent<GamePointBuyPanel>().ClosePanel();
        }
        if(IsPanelsOnBoard.gpBuyInfoInput){
            GameObject.Find("GPBuyInfoInput").GetComponent<ItemPanelAnimetion>().Close();
        }
    }
}
