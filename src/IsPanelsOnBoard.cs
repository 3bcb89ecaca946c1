/// <summary>
/// One static flag per panel or dialog, set while it is on screen. The panel scripts raise and
/// clear their own flags; ButtonScript reads them to block the menu and to route the back key.
/// </summary>
public class IsPanelsOnBoard
{
    public static bool boardPanel = false;
    public static bool bonusItemPanel = false;
    public static bool bookPanel = false;
    public static bool buyPanel = false;
    public static bool characterInfoPanel = false;
    public static bool characterPanel = false;
    public static bool characterStatePanel = false;
    public static bool copyrightPanel = false;
    public static bool crystalRefreshPanel = false;
    public static bool dailyRewardPanel = false;
    public static bool discardCharacterPanel = false;
    public static bool discardItemPanel = false;
    public static bool evolutionCheckPanel = false;
    public static bool gamePointBuyPanel = false;
    public static bool gamePointBuyPanelWithInfo = false;
    public static bool gamePointPanel = false;
    public static bool gpBuyInfoInput = false;
    public static bool itemPanel = false;
    public static bool loadingDialog = false;
    public static bool mapDetailPanel = false;
    public static bool mapPanel = false;
    public static bool missionPanel = false;
    public static bool newsPanel = false;
    public static bool passwordPanel = false;
    public static bool privacyPanel = false;
    public static bool quitGamePanel = false;
    public static bool rankingPanel = false;
    public static bool resultPanel = false;
    public static bool settingPanel = false;
    public static bool storePanel = false;
    public static bool unlockEmptyPanel = false;
    public static bool useItemCheckPanel = false;
    public static bool userNameField = false;
}
