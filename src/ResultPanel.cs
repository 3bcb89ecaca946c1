/*
 * Drives the panel shown after a summon attempt. SummonSucess plays the success music, fills in
 * the target, grants experience and game points, rolls item drops into gettedItemTable and records
 * the new exister. SummonFail shows the retry options, where Continue spends coins and ViewAd
 * plays a rewarded video; both end in Revive, which adds time and resumes the target canvas. The
 * ad button stays locked by a per-second countdown until the configured interval since the last ad
 * has passed. OnEnable and OnDisable keep a shared panel flag in step with the panel's visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ResultPanel : MonoBehaviour
{
    //UI
    public Text result;
    public Text targetName;
    public GameObject getItem;
    public Image targetImage;
    public Button conform;
    public Button back;
    public Button again;
    public Button share;
    public Text expText;
    public Text medalText;
    public Text continueText;

    //BGM
    public AudioSource BGM;
    //Ad
    public Button viewAdButton;
    public Text adText;
    public Text countdownText;
    //other
    GameObject loading;

    //other
    private string shareUrl;
    private EExisterConfig config;
    private Hashtable gettedItemTable;
    /// <summary>
    /// Seconds left before the ad button unlocks; set by InitialAdCountdown and lowered by
    /// Countdown1sec.
    /// </summary>
    int adCountdown;
    /// <summary>
    /// Coin price of a retry, used for the button label, the button lock and the check in Continue.
    /// </summary>
    private int continueCostCoin = 5;

    public void SummonSucess(string key)
    {
        BGM.clip = (AudioClip)Resources.Load("Music/BGM/BGM_SummonScene_Success");
        BGM.loop = false;
        BgmController.SetBGM();

        //setting
        config = MainDatabase.getInstance().getExisterConfig(key);
        SetInformation(config);
        //setting by other
        result.text = "召喚成功";
        result.color = new Color(0, 0.9f , 1);
        conform.gameObject.SetActive(true);
        share.gameObject.SetActive(true);
        back.gameObject.SetActive(false);
        again.gameObject.SetActive(false);
        getItem.gameObject.SetActive(true);
        viewAdButton.gameObject.SetActive(false);

        //get Exp
        //基礎EXP與每日首抓機會
        int newExp = (int)(MainDatabase.getInstance().getEPlayActionConfig().SummonGetEXP * MainDatabase.getInstance().getEPlayActionConfig().Base_GetExp);
        // Base exp is the product of two config values truncated to int. It is doubled when the
        // daily first-summon flag is 1 and the ninth character of key is '0'; key needs at least
        // nine characters or Substring throws. This check runs before the GP step calls
        // setEPlayerDailyFirstSummonGet(0).
        if (MainDatabase.getInstance().getEPlayerInfoController().EPlayerInfo.EPlayerIsDailyFirstSummonGet == 1 && key.Substring(8, 1)=="0")
        {
            newExp *= 2;
        }
        // Players whose EPlayerIsNewer is 1 get no exp, whatever the steps above produced.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1)
        {
            newExp = 0;
        }
        expText.text = newExp.ToString();
        GameControler.GainExp(newExp);

        //get GamePoint
        int newGP;
        //召唤难度换算
        if (config.SummonDifficult < 5)
        {
            newGP = MainDatabase.getInstance().getEGamePointConfig().ECrystalExisterLevel1;
        }
        else if (config.SummonDifficult >= 5 && config.SummonDifficult < 7)
        {
            newGP = MainDatabase.getInstance().getEGamePointConfig().ECrystalExisterLevel2;
        }
        else if (config.SummonDifficult >= 7 && config.SummonDifficult < 10)
        {
            newGP = MainDatabase.getInstance().getEGamePointConfig().ECrystalExisterLevel3;
        }
        else
        {
            newGP = 0;
        }
        //基础GP与每日首抓机会
        newGP = (int)(newGP * MainDatabase.getInstance().getEPlayActionConfig().Base_GetGamePoint);
        // Because this replaces rather than adds, the tier and difficulty play no part on a
        // qualifying first summon.
        if (MainDatabase.getInstance().getEPlayerInfoController().EPlayerInfo.EPlayerIsDailyFirstSummonGet == 1 && key.Substring(8, 1) == "0")
        {
            newGP = 50;//每日首抓不吃 Base_GetGamePoint 倍率, 只會給50
            MainDatabase.getInstance().getEPlayerInfoController().setEPlayerDailyFirstSummonGet(0);
        }
        //新手檢查
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1)
        {
            newGP = 0;
        }
        medalText.text = newGP.ToString();
        GameControler.GainGp(newGP);

        //GetItem
        gettedItemTable = new Hashtable();
        //基礎掉落判定
        GetItemByNormal();
        //精靈設定的掉落判定
        GetItemByExister();
        //道具獲得面板
        if (gettedItemTable.Count > 0)
        {
            GameObject item = Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemPanel"), GameObject.Find("UI Canvas").transform, false);
            item.GetComponent<GetItemPanel>().SetSummonSucceed(gettedItemTable);
        }

        //Add exist
        GameControler.GetExist(key,1);
        // Reads the count from the exister book and writes it back plus one after GetExist.
        EExisterInfo existerInfo = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBook()[key];
        MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterBook(key, existerInfo.EExisterCount + 1);

        //Add EExisterSummonCollection
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0)
        {
            MainDatabase.getInstance().getEExisterSummonCollection().implementAddEExisterIDCollection(key);
        }

        //Add to ConditionGuardian's UsageTimes
        MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterSummonUsageTimes(MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID);
    }
    public void SummonFail(string key)
    {
        BGM.clip = (AudioClip)Resources.Load("Music/BGM/BGM_SummonScene_Fail");
        BGM.loop = false;
        BgmController.SetBGM();

        //setting
        EExisterConfig config = MainDatabase.getInstance().getExisterConfig(key);

        //setting by other
        SetInformation(config);
        result.text = "召喚失敗";
        result.color = new Color(1, 0 , 0);

        continueText.text = "再試一下!\n"+"(      x  "+ continueCostCoin +" )";
        conform.gameObject.SetActive(false);
        share.gameObject.SetActive(false);
        back.gameObject.SetActive(true);
        again.gameObject.SetActive(true);
        getItem.gameObject.SetActive(false);
        viewAdButton.gameObject.SetActive(true);
        InitialAdCountdown();

        // The retry button is only clickable when the wallet holds at least the retry price;
        // Continue checks again on click.
        if (MainDatabase.getInstance().getECrystalWallet().ECrystalCoin < continueCostCoin)
        {
            again.interactable = false;
        }
        else
        {
            again.interactable = true;
        }
    }

    //Function
    void SetInformation(EExisterConfig target)
    {
        targetName.text = target.SummonName;
        targetImage.sprite = Resources.Load<Sprite>(target.SummonImage);
        // The story field is also the link passed to Share.
        shareUrl = target.SummonStory;
    }

    public void Exit()
    {
        GameObject.Find("SceneControl").GetComponent<SceneControl>().fromSummonToRadarScene();
        //新手教學門扉開啟
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1)
        {
            GuideScript.nextPhase = true;
        }
    }
    public void Continue()
    {
        //付出晶幣後重生
        if (MainDatabase.getInstance().getECrystalWallet().ECrystalCoin >= continueCostCoin)
        {
            // The loading dialog is kept in loading so Revive can close it; Revive is registered
            // with the wallet controller before the coin is spent.
            loading = Instantiate(Resources.Load<GameObject>("Prefabs/common/LoadingDialog"), GameObject.Find("UI Canvas").transform, false);
            MainDatabase.getInstance().getECrystalWalletController().registerResurrecteUI(Revive);
            GameControler.UseCoin(continueCostCoin);
        }
        else
        {
            ToastScript.BuildToast("晶幣不足");
        }
    }
    void Revive()
    {
        // loading is only assigned in Continue, so a revive coming from a finished ad skips
        // closing a dialog and releasing the callback.
        if (loading != null)
        {
            loading.GetComponent<LoadingScript>().setLoadingCompleteTrue();
            MainDatabase.getInstance().getECrystalWalletController().releaseResurrecteUI();
        }
        // Adds 30 seconds, hides this panel, then calls Run and SetBGM on the TargetCanvas.
        Timer.AddTime(30);
        this.gameObject.SetActive(false);
        GameObject.Find("TargetCanvas").GetComponent<TargetCanvas>().Run();
        GameObject.Find("TargetCanvas").GetComponent<TargetCanvas>().SetBGM();
    }

    public void Share()
    {
        // DailyShareCheck runs as the callback from the share call.
        FB_Function.getInstance().share(shareUrl, DailyShareCheck);
    }

    public void ViewAd()
    {
        ShowOptions options = new ShowOptions {
             resultCallback = AdCallBackhandler
        };
        // Only the rewarded video placement is shown; when no ad is ready, the player just gets a
        // toast.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            ToastScript.BuildToast("廣告尚未準備好or已達到單日觀看上限");
        }
    }
    void AdCallBackhandler(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video records the ad use and revives; a skipped, failed or any other
            // result just shows the failure toast.
            case ShowResult.Finished:
                MainDatabase.getInstance().getEADInfoController().update_EADClick_SummonCountImplement();
                Revive();
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");
                break;
            default:
                ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");
                break;
        }
    }

    void DailyShareCheck()
    {
        // Compares the stored share time with today. The first share of a day stamps a new time
        // and opens the daily share reward panel; later ones only show a toast.
        if (!DatabaseUtility.isSameDay(MainDatabase.getInstance().getEPlayerInfo().EDailyShareTime))
        {
            MainDatabase.getInstance().getEPlayerInfoController().setDailyShareTime();
            GameObject item = Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemPanel"), GameObject.Find("UI Canvas").transform, false);
            item.GetComponent<GetItemPanel>().SetDailyShare();
        }
        else
        {
            ToastScript.BuildToast("分享成功");
        }
    }

    void GetItemByExister()
    {
        // Reads the config field set by SummonSucess, so it must run after that assignment.
        if (config.SummonDropProps.Count > 0)
        {
            Hashtable summonDropProps = config.SummonDropProps;
            foreach (System.Collections.DictionaryEntry e in summonDropProps)
            {
                string id = e.Key.ToString();
                if (MainDatabase.getInstance().getEItemTable().ContainsKey(id))
                {
                    int rate = int.Parse(e.Value.ToString());
                    // The roll is a whole number from 1 to 100 that must be below the rate, so a
                    // rate of 30 passes on rolls 1 to 29.
                    if (Random.Range(1, 101) < rate)
                    {
                        int count = 0;
                        // Hashtable.Add throws on an existing key, so any earlier count is taken
                        // out and re-added with the new total.
                        if (gettedItemTable.ContainsKey(id))
                        {
                            count += (int)gettedItemTable[id];
                            gettedItemTable.Remove(id);
                        }
                        count += 1;
                        gettedItemTable.Add(id, count);
                    }
                }
            }
        }
    }

    void GetItemByNormal()
    {
        if (MainDatabase.getInstance().getEPlayActionConfig().BaseDropProps.Count > 0)
        {
            //Collect item and count
            foreach (System.Collections.DictionaryEntry e in MainDatabase.getInstance().getEPlayActionConfig().BaseDropProps)
            {
                string id = e.Key.ToString();
                if (MainDatabase.getInstance().getEItemTable().ContainsKey(id))
                {
                    int count = 0;
                    if (gettedItemTable.ContainsKey(id))
                    {
                        count += (int)gettedItemTable[id];
                        gettedItemTable.Remove(id);
                    }
                    count += int.Parse(e.Value.ToString());
                    // Entries whose summed count is zero or less are left out of the table
                    // entirely.
                    if (count > 0)
                    {
                        gettedItemTable.Add(id, count);
                    }
                }
            }
        }
    }

    void InitialAdCountdown()
    {
        double TimeNow = DatabaseUtility.getUpateTime();
        double IntervalTime = MainDatabase.getInstance().getEPlayActionConfig().AD_SummonIntervalTime;

        double NextTime = MainDatabase.getInstance().getEADInfoController().EADInfo.EADClick_SummonTimeI;

        //Time remaining
        adCountdown = (int)(NextTime - (TimeNow - IntervalTime));
        if (adCountdown <= 0)
        {
            SetViewAdButton(true);
        }
        else
        {
            SetViewAdButton(false);
        }

    }
    void SetViewAdButton(bool isOn)
    {
        if (isOn)
        {
            viewAdButton.interactable = true;
            adText.color = new Color(1, 1, 1, 1);
            countdownText.enabled = false;
        }
        else
        {
            viewAdButton.interactable = false;
            adText.color = new Color(1, 1, 1, 0.2f);
            countdownText.enabled = true;
            // Starts the tick at once, and its first call already takes one second off.
            Invoke("Countdown1sec", 0);
        }
    }
    void Countdown1sec()
    {
        adCountdown--;
        if (adCountdown <= 0)
        {
            SetViewAdButton(true);
        }
        else
        {
            string min;
            string sec;
            // With 100 seconds stored, the first tick shows 1:39, with the seconds padded to two
            // digits.
            min = (adCountdown / 60).ToString();
            sec = (adCountdown % 60).ToString("00");
            countdownText.text = min + ":" + sec;
            Invoke("Countdown1sec", 1);
        }

    }

    private void OnEnable()
    {
        IsPanelsOnBoard.resultPanel = true;

        // Opening this panel closes the item panel if the shared flag says it is open.
        if (IsPanelsOnBoard.itemPanel)
        {
            GameObject.Find("ItemPanel").GetComponent<ItemPanelAnimetion>().Close();
        }
    }
    private void OnDisable()
    {
        IsPanelsOnBoard.resultPanel = false;
    }
}
