/*
 * Drives the main menu's buttons. Each toggle handler opens one prefab panel under the Menu
 * Canvas, or closes the one it opened before. The shared static IsPanelsOnBoard flags record which
 * panels and dialogs are on screen. IsPanelBlock and IsMenuPanelBlock read those flags to refuse
 * input while a dialog, the newcomer state or a menu panel is active, and CloseOtherPanel closes
 * any open menu panel before a new one is created. Update maps the Escape key onto the same flags.
 * The rest handles a rewarded ad with a cooldown, a screenshot that hides the UI for two seconds,
 * leaving the scene and an AR camera toggle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Advertisements;

public class ButtonScript : MonoBehaviour
{
    /// <summary>
    /// Shown only in AR mode; switchAR sets its active state to match isAR.
    /// </summary>
    public GameObject m_rawImage;
    /// <summary>
    /// Must carry a CameraRotate component, which switchAR re-initialises and then switches between
    /// AR and normal mode.
    /// </summary>
    public Camera gameCamera;
    /// <summary>
    /// Optional for the cooldown check: OnEnable runs InitialAdButton only when this is assigned.
    /// </summary>
    public UnityEngine.UI.Button adButton;

    /// <summary>
    /// Reset to false every time the component is enabled; OnArSwitchClick flips it and switchAR
    /// applies it.
    /// </summary>
    private bool isAR;
    /// <summary>
    /// These fields hold the panel instances this component created, so a second click on the same
    /// button and CloseOtherPanel can close that same object. Each is only meaningful while its
    /// matching IsPanelsOnBoard flag is set.
    /// </summary>
    private GameObject itemPanel;
    private GameObject characterPanel;
    private GameObject mapPanel;
    private GameObject bookPanel;
    private GameObject rankingPanel;
    private GameObject missionPanel;
    private GameObject storePanel;
    private GameObject settingPanel;
    /// <summary>
    /// Set when Escape creates the quit dialog; closing it goes through the object named QuitGame
    /// rather than through this reference.
    /// </summary>
    private GameObject quitGamePanel;
    private GameObject gamePointPanel;

    private void OnEnable()
    {
        isAR = false;
        // The cooldown needs the play-action config and the ad info from MainDatabase, so it is
        // skipped until the database reports ready; the button then keeps whatever active state it
        // already had.
        if (MainDatabase.getInstance().isReady() && adButton != null) {
            InitialAdButton();
        }
    }

    private void Update()
    {
        // Escape closes at most one thing per press. The branches are tested in order and the
        // first set flag wins, so confirmation dialogs and detail views close before the menu
        // panels that host them.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While the loading dialog is up, Escape does nothing at all.
            if (!IsPanelsOnBoard.loadingDialog)
            {
                // The user-name field swallows Escape without closing anything.
                if (IsPanelsOnBoard.userNameField) { }
                else if (IsPanelsOnBoard.discardCharacterPanel)
                {
                    // Each branch finds its target by object name, and GameObject.Find returns
                    // only active objects. If a flag is set while no active object has that name,
                    // GetComponent is called on null and throws a NullReferenceException.
                    GameObject.Find("DiscardCharacter").GetComponent<DiscardCharacter>().ClosePanel();
                }
                else if (IsPanelsOnBoard.discardItemPanel)
                {
                    GameObject.Find("DiscardItem").GetComponent<DiscardItem>().ClosePanel();
                }
                else if (IsPanelsOnBoard.useItemCheckPanel)
                {
                    GameObject.Find("UseItemCheckPanel").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (IsPanelsOnBoard.buyPanel)
                {
                    GameObject.Find("BuyItem").GetComponent<BuyPanel>().ClosePanel();
                }
                else if (IsPanelsOnBoard.evolutionCheckPanel)
                {
                    GameObject.Find("EvolutionCheckPanel").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (IsPanelsOnBoard.characterStatePanel)
                {
                    GameObject.Find("CharacterState").GetComponent<CharacterState>().Back();
                }
                else if (IsPanelsOnBoard.itemPanel)
                {
                    GameObject.Find("ItemPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.characterPanel)
                {
                    GameObject.Find("CharacterPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.characterInfoPanel)
                {
                    GameObject.Find("CharacterInfoPanel").GetComponent<CharacterInfo>().Back();
                }
                else if (IsPanelsOnBoard.bookPanel)
                {
                    GameObject.Find("BookPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.rankingPanel)
                {
                    GameObject.Find("RankingPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.missionPanel)
                {
                    GameObject.Find("MissionPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.mapDetailPanel)
                {
                    // The map detail view is checked before the map panel, so Escape removes the
                    // detail through its destory method and leaves the map open.
                    GameObject.Find("MapDetail").GetComponent<MapDetailEvent>().destory();
                }
                else if (IsPanelsOnBoard.mapPanel)
                {
                    GameObject.Find("MapPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.storePanel)
                {
                    GameObject.Find("StorePanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.copyrightPanel)
                {
                    GameObject.Find("CopyrightPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.privacyPanel)
                {
                    GameObject.Find("PrivacyPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.passwordPanel)
                {
                    GameObject.Find("PasswordPanel").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (IsPanelsOnBoard.settingPanel)
                {
                    GameObject.Find("SettingPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.boardPanel)
                {
                    // The news board has no close method here; the object named Board is destroyed
                    // outright.
                    Destroy(GameObject.Find("Board"));
                }
                else if (IsPanelsOnBoard.gamePointBuyPanel)
                {
                    GameObject.Find("GamePointBuyPanel").GetComponent<GamePointBuyPanel>().ClosePanel();
                }
                else if (IsPanelsOnBoard.gamePointBuyPanelWithInfo)
                {
                    GameObject.Find("GamePointBuyPanelWithInfo").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (IsPanelsOnBoard.gpBuyInfoInput)
                {
                    GameObject.Find("GPBuyInfoInput").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (IsPanelsOnBoard.gamePointPanel)
                {
                    GameObject.Find("GamePointPanel").GetComponent<PanelAnimation>().ClosePanel();
                }
                else if (IsPanelsOnBoard.crystalRefreshPanel)
                {
                    GameObject.Find("CrystalRefreshPanel").GetComponent<CrystalRefreshCheck>().ClosePanel();
                }
                else if (IsPanelsOnBoard.unlockEmptyPanel)
                {
                    GameObject.Find("UnlockEmptyPanel").GetComponent<ItemPanelAnimetion>().Close();
                }
                else if (!IsPanelsOnBoard.quitGamePanel)
                {
                    // worldPositionStays is false, so the dialog takes its layout from the Menu
                    // Canvas instead of keeping its prefab's world position.
                    quitGamePanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/QuitGamePanel"),
                                                GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                }
                else if (IsPanelsOnBoard.quitGamePanel)
                {
                    GameObject.Find("QuitGame").GetComponent<QuitGamePanel>().ClosePanel();
                }
            }
        }
    }

    /// <summary>
    /// Shows the ad button once currentTimeStamp has reached EADClick_RadarTimeI plus
    /// AD_RadarIntervalTime, and hides it otherwise. All three values are in the timestamp's units.
    /// Example: interval 3600 and EADClick_RadarTimeI 1000. At time 4000, addTime is 1000 - 400 =
    /// 600, so the button is hidden. At time 5000, addTime is 1000 - 1400 = -400, so it is shown.
    /// </summary>
    private void InitialAdButton() {
        double currentTimeStamp = DatabaseUtility.getUpateTime();

        double AD_RadarIntervalTime = MainDatabase.getInstance().getEPlayActionConfig().AD_RadarIntervalTime;
        double EADClick_RadarTimeI = MainDatabase.getInstance().getEADInfoController().EADInfo.EADClick_RadarTimeI;

        // The int cast truncates toward zero, so a remaining wait below one unit (say 0.7) becomes
        // 0 and already shows the button.
        int addTime = (int)(EADClick_RadarTimeI - (currentTimeStamp - AD_RadarIntervalTime));

        if (addTime <= 0) {
            adButton.gameObject.SetActive(true);
        } else {
            adButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the Unity Ads rewardedVideo placement. If no ad is ready, the player gets a toast
    /// saying the ad is not ready or the daily viewing limit has been reached, and no callback
    /// runs.
    /// </summary>
    public void OnAdButtonClick() {
        ShowOptions opt = new ShowOptions();
        // The callback is attached before Show so that this viewing's result reaches
        // AdCallBackhandler.
        opt.resultCallback = AdCallBackhandler;

        if (Advertisement.IsReady()) {
            Advertisement.Show("rewardedVideo", opt);
        } else {
            ToastScript.BuildToast("廣告尚未準備好or已達到單日觀看上限");
        }
    }

    /// <summary>
    /// Only a fully watched ad (Finished) grants a reward. Skipped falls to default and shows the
    /// same load-failure toast as Failed, which asks the player to check the network.
    /// </summary>
    void AdCallBackhandler(ShowResult result) {
        switch (result) {
            case ShowResult.Failed:
                ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");

                break;  
            case ShowResult.Finished:
                // Records the completed view through the ad info controller first. It then opens a
                // GetItemPanel for EItem99999 with the RADAR_TIMES use case and hides the button
                // until OnEnable checks the cooldown again.
                MainDatabase.getInstance().getEADInfoController().update_EADClick_RadarCountImplement();
                GameObject getItemPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemPanel"),
                                                    GameObject.Find("Menu Canvas").transform, false);
                getItemPanel.GetComponent<GetItemPanel>().SetNormalGetItem("EItem99999", ItemUseCase.RADAR_TIMES);
                adButton.gameObject.SetActive(false);

                break;
            default: 
                ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");

                break;
        }
    }

    /// <summary>
    /// Toggle: does nothing while IsPanelBlock is true. Otherwise it opens the item panel if its
    /// flag is clear, or closes the instance stored in itemPanel if it is set.
    /// </summary>
    public void OnItemButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.itemPanel)
            {
                // Any other open menu panel is closed first, so at most one menu panel from this
                // component is on screen.
                CloseOtherPanel();

                itemPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Item/ItemPanel"),
                                    GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                // Renamed from the clone name so that Update's Escape handling can find it as
                // ItemPanel.
                itemPanel.name = "ItemPanel";
                IsPanelsOnBoard.itemPanel = true;
            }
            else
            {
                // The flag is cleared straight after the close is requested, so the same button
                // can reopen the panel on the next click.
                itemPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.itemPanel = false;
            }
        }
    }
    /// <summary>
    /// Same toggle as OnItemButtonClick for the world map; this instance keeps the name Instantiate
    /// gives it.
    /// </summary>
    public void OnWorldMapButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.mapPanel)
            {
                CloseOtherPanel();

                mapPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Map/MapPanel"),
                                GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                IsPanelsOnBoard.mapPanel = true;
            }
            else
            {
                mapPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.mapPanel = false;
            }
        }
    }
    /// <summary>
    /// The book, ranking, mission, character, store and setting handlers below repeat this toggle,
    /// each with its own prefab path, object name, field and flag.
    /// </summary>
    public void OnBookButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.bookPanel)
            {
                CloseOtherPanel();

                bookPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Book/BookPanel"),
                                        GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                bookPanel.name = "BookPanel";
                IsPanelsOnBoard.bookPanel = true;
            }
            else
            {
                bookPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.bookPanel = false;
            }
        }
    }
    public void OnRankingButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.rankingPanel)
            {
                CloseOtherPanel();

                rankingPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Ranking/RankingPanel"),
                                           GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                rankingPanel.name = "RankingPanel";
                IsPanelsOnBoard.rankingPanel = true;
            }
            else
            {
                rankingPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.rankingPanel = false;
            }
        }
    }
    public void OnMissionButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.missionPanel)
            {
                CloseOtherPanel();

                missionPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Mission/MissionPanel"),
                                           GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                missionPanel.name = "MissionPanel";
                IsPanelsOnBoard.missionPanel = true;
            }
            else
            {
                missionPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.missionPanel = false;
            }
        }
    }
    public void OnCharacterButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.characterPanel)
            {
                CloseOtherPanel();

                characterPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Character/CharacterPanel"),
                                    GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                characterPanel.name = "CharacterPanel";
                IsPanelsOnBoard.characterPanel = true;
            }
            else
            {
                characterPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.characterPanel = false;
            }
        }
    }
    public void OnStoreButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.storePanel)
            {
                CloseOtherPanel();

                storePanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Store/StorePanel"),
                                    GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                storePanel.name = "StorePanel";
                IsPanelsOnBoard.storePanel = true;
            }
            else
            {
                storePanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.storePanel = false;
            }
        }
    }
    public void OnSettingButtonClick()
    {
        if (!IsPanelBlock())
        {
            if (!IsPanelsOnBoard.settingPanel)
            {
                CloseOtherPanel();

                settingPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/Setting/SettingPanel"),
                                    GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                settingPanel.name = "SettingPanel";
                IsPanelsOnBoard.settingPanel = true;
            }
            else
            {
                settingPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.settingPanel = false;
            }
        }
    }
    /// <summary>
    /// The news board is only opened, never toggled; it is neither stored nor flagged here. Because
    /// boardPanel is also checked in IsPanelBlock, the guarded buttons stay refused while that flag
    /// is set.
    /// </summary>
    public void OnNewsButtonClick() {
        if (!IsPanelBlock() && !IsPanelsOnBoard.boardPanel) {
            Instantiate(Resources.Load<GameObject>("Prefabs/common/Board/BoardPanel"),
                                        GameObject.Find("Menu Canvas").transform, false);
        }
    }
    public void OnGamePointButtonClick()
    {
        // Besides the usual block, IsMenuPanelBlock must be false, so the game point panel opens
        // only when no menu panel is flagged open.
        if (!IsPanelBlock() && !IsMenuPanelBlock())
        {
            if (!IsPanelsOnBoard.gamePointPanel) {
                CloseOtherPanel();

                gamePointPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/GamePoint/GamePointPanel"),
                                    GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
                gamePointPanel.name = "GamePointPanel";
                IsPanelsOnBoard.gamePointPanel = true;
            }
            else {
                gamePointPanel.GetComponent<PanelAnimation>().ClosePanel();
                IsPanelsOnBoard.gamePointPanel = false;
            }
        }
    }

    /// <summary>
    /// Hides the UI for a clean screenshot. It switches off every Image and Text under UI Canvas,
    /// the Images under TargetCanvas, the whole UserPanelCanvas and the ProcessText and TimerText
    /// labels, then starts the ScreenShot coroutine and requests the capture. Each named object
    /// must exist and be active.
    /// </summary>
    public void OnCameraButtonClick()
    {
        Image[] uiCanvas = GameObject.Find("UI Canvas").GetComponentsInChildren<Image>();
        foreach (Image i in uiCanvas) 
        {
            i.enabled = false;
        }
        Text[] uiText = GameObject.Find("UI Canvas").GetComponentsInChildren<Text>();
        foreach (Text t in uiText) 
        {
            t.enabled = false;
        }
        Image[] targetCanvas = GameObject.Find("TargetCanvas").GetComponentsInChildren<Image>();
        foreach (Image i in targetCanvas) 
        {
            i.enabled = false;
        }
        GameObject.Find("UserPanelCanvas").GetComponent<Canvas>().enabled = false;
        // TargetButton's image is switched back on after the loops, so it stays visible in the
        // capture even if it sits under one of the hidden canvases.
        GameObject.Find("TargetButton").GetComponent<Image>().enabled = true;
        GameObject.Find("ProcessText").GetComponent<Text>().enabled = false;
        GameObject.Find("TimerText").GetComponent<Text>().enabled = false;

        // The ForScreenshot prefab is added for the capture. ScreenShot later destroys it by this
        // name, so the rename is required.
        GameObject forScreenshot = Instantiate(Resources.Load<GameObject>("Prefabs/summon/ForScreenshot"),
                                               GameObject.Find("UI Canvas").GetComponent<Transform>(), false);
        forScreenshot.name = "ForScreenshot";

        // The coroutine restores the UI only after two seconds. The capture requested below is
        // written after the frame renders, so it is taken while the UI is still hidden.
        StartCoroutine("ScreenShot");

        // Date and time parts are joined without padding or separators; for example, hour 9,
        // minute 5 and second 30 contribute 9530 to the name.
        string time = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month + System.DateTime.Now.Day + "_" 
                      + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png";
        string path = "storage/emulated/0/FantasyTraveler/Pictures";

        // The pictures folder is created first if it is missing. The capture call names the same
        // folder through a relative path.
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        ScreenCapture.CaptureScreenshot("../../../../FantasyTraveler/Pictures/" + time);
    }

    /// <summary>
    /// Waits two seconds, then re-enables every Image and Text under UI Canvas and every Image
    /// under TargetCanvas, along with UserPanelCanvas, ProcessText and TimerText. It then shows a
    /// screenshot-saved toast and removes the ForScreenshot object.
    /// </summary>
    IEnumerator ScreenShot() {
        yield return new WaitForSeconds(2.0f);

        Image[] uiImage = GameObject.Find("UI Canvas").GetComponentsInChildren<Image>();
        foreach (Image i in uiImage) 
        {
            i.enabled = true;
        }
        Text[] uiText = GameObject.Find("UI Canvas").GetComponentsInChildren<Text>();
        foreach (Text t in uiText) 
        {
            t.enabled = true;
        }
        Image[] targetImage = GameObject.Find("TargetCanvas").GetComponentsInChildren<Image>();
        foreach (Image i in targetImage) 
        {
            i.enabled = true;
        }
        GameObject.Find("UserPanelCanvas").GetComponent<Canvas>().enabled = true;
        GameObject.Find("ProcessText").GetComponent<Text>().enabled = true;
        GameObject.Find("TimerText").GetComponent<Text>().enabled = true;

        ToastScript.BuildToast("已儲存截圖");
        Destroy(GameObject.Find("ForScreenshot"));
    }

    /// <summary>
    /// Refused with a log message that another screen is in the way while IsPanelBlock is true.
    /// Otherwise the scene change is handed to the SceneControl object's fromSummonToRadarScene.
    /// </summary>
    public void OnExitButtonClick()
    {
        if (IsPanelBlock())
        {
            print("有其他畫面占用");
        }
        else
        {
            GameObject.Find("SceneControl").GetComponent<SceneControl>().fromSummonToRadarScene();
        }
    }

    /// <summary>
    /// Flips isAR, applies it through switchAR and swaps the AR Switch sprite between its on and
    /// off images. Refused like the exit button while a panel blocks.
    /// </summary>
    public void OnArSwitchClick()
    {
        if (IsPanelBlock())
        {
            print("有其他畫面占用");
        }
        else
        {
            isAR = !isAR;
            switchAR();
            if (isAR)
            {
                GameObject.Find("AR Switch").GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/Button/AR 開");
            }
            else
            {
                GameObject.Find("AR Switch").GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/Button/AR 關");
            }
        }
    }

    /// <summary>
    /// True while any listed dialog or modal flag is set, or while the player's EPlayerIsNewer is
    /// NEWER. Menu panels are not listed, so one menu button can replace another's panel.
    /// MainDatabase is read on every call, so the database must already be loaded.
    /// </summary>
    public static bool IsPanelBlock()
    {
        if (IsPanelsOnBoard.resultPanel
            || MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == IsNewer.NEWER
            || IsPanelsOnBoard.quitGamePanel
            || IsPanelsOnBoard.discardCharacterPanel
            || IsPanelsOnBoard.discardItemPanel
            || IsPanelsOnBoard.useItemCheckPanel
            || IsPanelsOnBoard.buyPanel
            || IsPanelsOnBoard.newsPanel
            || IsPanelsOnBoard.loadingDialog
            || IsPanelsOnBoard.mapDetailPanel
            || IsPanelsOnBoard.evolutionCheckPanel
            || IsPanelsOnBoard.passwordPanel
            || IsPanelsOnBoard.dailyRewardPanel
            || IsPanelsOnBoard.bonusItemPanel
            || IsPanelsOnBoard.unlockEmptyPanel
            || IsPanelsOnBoard.boardPanel
            || IsPanelsOnBoard.crystalRefreshPanel)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True while any of the nine menu panels is flagged open; in this class it only guards
    /// OnGamePointButtonClick.
    /// </summary>
    public static bool IsMenuPanelBlock()
    {
        if (IsPanelsOnBoard.itemPanel || IsPanelsOnBoard.bookPanel || 
            IsPanelsOnBoard.rankingPanel || IsPanelsOnBoard.mapPanel || 
            IsPanelsOnBoard.missionPanel || IsPanelsOnBoard.characterPanel || 
            IsPanelsOnBoard.storePanel || IsPanelsOnBoard.settingPanel || 
            IsPanelsOnBoard.gamePointPanel) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Closes every menu panel that is flagged open, reaching each one only through the field this
    /// component filled when it created it. The IsPanelsOnBoard flags are left as they are.
    /// </summary>
    private void CloseOtherPanel()
    {
        if (IsPanelsOnBoard.itemPanel)
        {
            itemPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.characterPanel)
        {
            characterPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.mapPanel)
        {
            mapPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.bookPanel)
        {
            bookPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.rankingPanel)
        {
            rankingPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.missionPanel)
        {
            missionPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.storePanel)
        {
            storePanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.settingPanel)
        {
            settingPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
        if (IsPanelsOnBoard.gamePointPanel) {
            gamePointPanel.GetComponent<PanelAnimation>().ClosePanel();
        }
    }
    /// <summary>
    /// Shows the raw image only in AR mode, re-initialises CameraRotate, and only then passes the
    /// new mode to it.
    /// </summary>
    private void switchAR()
    {
        m_rawImage.SetActive(isAR);
        gameCamera.GetComponent<CameraRotate>().Initial();
        gameCamera.GetComponent<CameraRotate>().isAR = isAR;
    }

}
