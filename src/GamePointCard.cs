/*
 * Represents one game point reward in the shop list and performs its redemption. SetCard, called
 * by GamePointPanel, reads the reward's content, cost and limits, fills the visuals, and disables
 * the button when the player's count or the reward's quota is used up. OnBuyClick checks points
 * and inventory space and opens GamePointBuyPanel with this card. That panel's OK calls Buy, which
 * grants the item, spends the points and logs the use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GamePointCard :MonoBehaviour {

    public Image itemImage;
    public Text amountText;
    public Text itemNameText;
    public Text costText;
    public GameObject gamePointBuyPanel;
    public GameObject tradeSuccessDialog;
    public Image stateImage;
    public Text stateText;
    public string rewardID;
    public EGamePointRewardConfig rewardConfig;
    string rewardUnit;
    EItemConfig item;
    string itemKey;
    int amount;
    int cost;
    private bool isOnceItem;
    private bool isInfoRequire;

    public void SetCard(string rewardID, EGamePointRewardConfig rewardConfig){
        // id, icon, amount, name, cost

        this.rewardID = rewardID;
        this.rewardConfig = rewardConfig;
        // A per-player limit of zero or less destroys the card instead of showing it.
        if(rewardConfig.EGamePointRewardGetOnce>0){
            rewardUnit = rewardConfig.EGamePointRewardUnit;
            Hashtable hashtable = rewardConfig.EGamePointRewardContent;
            // Only one content entry is kept: with several, whichever the Hashtable enumerates
            // last wins.
            foreach (DictionaryEntry pair in hashtable)
            {
                itemKey = pair.Key.ToString();
                item = MainDatabase.getInstance().getEItemConfig(pair.Key.ToString());
                amount = Int32.Parse(pair.Value.ToString());
            }
            cost = rewardConfig.EGamePointRewardCost;
            itemImage.sprite = Resources.Load<Sprite> (item.A_IT_Image);

            amountText.text = amount.ToString();
            itemNameText.text = item.A_IT_Name;
            costText.text = cost.ToString();

            print(rewardConfig.EGamePointRewardDescription + MainDatabase.getInstance().getEGamePointUseLogController().getEGamePointRewardTimes(rewardConfig.EGamePointRewardID));
            // The per-player limit is checked before the quota, so an already claimed reward shows
            // that message even when the reward is also sold out.
            if(MainDatabase.getInstance().getEGamePointUseLogController().getEGamePointRewardTimes(rewardConfig.EGamePointRewardID) >= rewardConfig.EGamePointRewardGetOnce){
                print("你已經兌換過此商品!");
                stateImage.gameObject.SetActive(true);
                stateText.text = "你已經兌換過此商品!";
                GetComponent<UnityEngine.UI.Button>().interactable = false;
            }else {
                if(rewardConfig.EGamePointRewardQuota > 0){
                    // A quota of zero means no shared limit. Otherwise, for example, quota 5 with
                    // 5 recorded redemptions leaves 0 and marks the card sold out.
                    if((rewardConfig.EGamePointRewardQuota - MainDatabase.getInstance().getGPRewardInfoCollection().getGPRewardInfoCount(rewardID)) <=0 ){
                        print("商品已經兌換完畢!");
                        stateImage.gameObject.SetActive(true);
                        stateText.text = "商品已經兌換完畢!";
                        GetComponent<UnityEngine.UI.Button>().interactable = false;
                    }
                }

            }
        }else{
            Destroy(this.gameObject);
        }
    }

    public void OnBuyClick () {
        if( !IsPanelsOnBoard.gpBuyInfoInput && !IsPanelsOnBoard.gamePointBuyPanel ){
            if (MainDatabase.getInstance().getEGamePoint().EGamePointTotal >= cost) {
                // The check is strictly greater, so with a package size of 50 a player holding
                // exactly 50 items may still open the purchase.
                if (ItemPanel.CountItem () > MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize) {
                    ToastScript.BuildToast ("道具持有超過上限，請先整理道具或擴充背包");
                } else {
                    GameObject buyGP = Instantiate (gamePointBuyPanel, GameObject.Find ("Menu Canvas").transform,false);
                    buyGP.GetComponent<GamePointBuyPanel> ().SetPanel (item.A_IT_Name, this.gameObject);
                }
            } else {
                ToastScript.BuildToast ("徽章不足，無法兌換");
            }
        }
    }

    /// <summary>
    /// Buy itself checks neither points nor inventory space; those checks ran in OnBuyClick before
    /// the confirmation panel opened.
    /// </summary>
    public void Buy () {
        GameControler.GetItem (itemKey, amount);
        GameControler.UseGp (cost);
        MainDatabase.getInstance().getEGamePointUseLogController().addEGamePointUseLog(rewardUnit, rewardID, cost);
        // This item key is granted and then also triggers a draw from a surprise reward table.
        // GetItemPanel.SetDrawItem grants and logs the drawn content, with rewardUnit as owner.
        if (itemKey == "EItem90002" ) {
            ESurpriseRewardConfig spConfig = Lottery.DrawLottery("ESurpriseRewardRandom000002");
            if (spConfig != null) {
                GameObject displayItem = Instantiate (Resources.Load<GameObject> ("Prefabs/common/GetItemPanel"), GameObject.Find ("Menu Canvas").transform,false);   //顯示獲得物品Panel
                displayItem.GetComponent<GetItemPanel> ().SetDrawItem (spConfig, rewardUnit);
            } else {
                ToastScript.BuildToast ("抽獎失敗");
            }

        } else {
            ToastScript.BuildToast ("兌換成功");
        }
    }
}
