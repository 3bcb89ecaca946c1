/*
 * Shows one store product and runs its purchase. SetCard fills the card from a store config; a
 * touch opens a buy panel for the card's key, and BuyItem later charges coins, grants the product
 * and logs the purchase. Key EStoreProduct10000 is bag expansion and bypasses the item-capacity
 * check.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemCard : MonoBehaviour
{
    public EStoreConfig eStoreConfig;
    public string storeKey = "EStoreProduct00001";
    public Image itemImage;
    public Text itemText, coinText;
    /// <summary>
    /// Holds the panel this card opened; while it still exists, further touches do nothing.
    /// </summary>
    private GameObject buyPanel;

    public void SetCard(string key, EStoreConfig config)
    {
        this.name = key;
        storeKey = key;
        eStoreConfig = config;
        itemImage.sprite = Resources.Load<Sprite>(eStoreConfig.E_Url);
        itemText.text = eStoreConfig.E_Description;
        coinText.text = eStoreConfig.E_Cost.ToString();
    }

    public void OnTouch()
    {
        if (buyPanel == null)
        {
            if (storeKey == "EStoreProduct10000")
            {
                //直接買包裹
                if (!IsPanelsOnBoard.buyPanel)
                {
                    buyPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Store/BuyPanel"), GameObject.Find("Menu Canvas").transform, false);
                    BuyPanel buyPanelScript = buyPanel.GetComponent<BuyPanel>();
                    buyPanelScript.SetBuyItemPanel(storeKey);
                }
            }
            else
            {
                // A count equal to the package size still passes; only a count above it shows the
                // toast.
                if (ItemPanel.CountItem() <= MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize)
                {
                    if (!IsPanelsOnBoard.buyPanel)
                    {
                        buyPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Store/BuyPanel"), GameObject.Find("Menu Canvas").transform, false);
                        BuyPanel buyPanelScript = buyPanel.GetComponent<BuyPanel>();
                        buyPanelScript.SetBuyItemPanel(storeKey);
                    }
                }
                else
                {
                    ToastScript.BuildToast("道具持有超過上限，請先整理道具或擴充背包");
                    return;
                }

            }
        }
    }

    public void BuyItem(int amount)
    {
        // E.g. amount 2 at cost 100 charges 200.
        int cost = amount * eStoreConfig.E_Cost;
        if (storeKey == "EStoreProduct10000")
        {
            int bag = MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize;
            // Each unit adds 50 slots: amount 2 raises a size of 100 to 200.
            MainDatabase.getInstance().getEPlayerConditionController().update_EItemPackageSize(bag + amount * 50);
            GameControler.UseCoin(cost);
        }
        else
        {
            GameObject loadingDialog = Instantiate(Resources.Load<GameObject>("Prefabs/common/LoadingDialog"), GameObject.Find("Menu Canvas").transform, false);

            // The loading dialog is marked complete through the item-package update callback, so
            // it is registered before the item grant below changes the package.
            MainDatabase.getInstance().getEPlayerItemPackageController().registerUpdateUI(loadingDialog.GetComponent<LoadingScript>().setLoadingCompleteTrue);
            // Units times items per unit, e.g. 2 units of 5 gives 10 of E_Target.
            int _amount = amount * eStoreConfig.E_Count;
            GameControler.GetItem(eStoreConfig.E_Target, _amount);
            GameControler.UseCoin(cost);
        }


        //分析紀錄
        MainDatabase.getInstance().getEStoreLogController().addEStoreProductLog(storeKey, amount, cost);

    }

}
