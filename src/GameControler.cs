/*
 * Persistent controller kept across scene loads, plus static helpers that change player values in
 * MainDatabase. Awake keeps a single instance and creates the user panel canvas once. Update waits
 * each frame until the database reports ready, then runs a one-time startup: the guide for new
 * players, or the daily reward and the board for returning players. The static Gain and Use
 * methods read the current value, add or subtract the amount and write the result back through the
 * matching controller; GetItem and GetExist do the same for item and character counts.
 */
using UnityEngine;

public class GameControler : MonoBehaviour
{
    #region SingleTon

    static GameControler instance = null;

    static GameObject userPanelCanvas = null;

    public GameObject guideCanvas;

    public static bool startCheck = false;
    bool isGuide = false;

    bool isBoardAppear = false;

    private void Awake()
    {
        // The first GameControler to wake becomes the instance, and any later one destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (instance != this)
            {
                Destroy(this.gameObject);
            }
        }

        // userPanelCanvas is static, so the canvas is created and kept alive only once, even if
        // Awake runs again on a duplicate.
        if (userPanelCanvas == null)
        {
            userPanelCanvas = Instantiate(Resources.Load("Prefabs/common/UserPanelCanvasNew") as GameObject);
            userPanelCanvas.name = "UserPanelCanvas";
            DontDestroyOnLoad(userPanelCanvas);
        }
    }

    #endregion SingleTon

    private void Update()
    {
        //確認資料庫是否初始化成功
        if (!startCheck)
        {
            //成功才開始讀取後續資料
            if (MainDatabase.getInstance().isReady())
            {
                // Setting startCheck first makes this startup block run once; later frames skip
                // it.
                startCheck = true;

                // An EPlayerIsNewer value of 1 opens the guide. The prefab field is replaced by
                // the spawned instance, and isGuide stops a second copy.
                if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1 && !isGuide)
                {
                    guideCanvas = Instantiate(guideCanvas);
                    guideCanvas.name = "GuideCanvas";
                    DontDestroyOnLoad(guideCanvas);

                    isGuide = true;
                }

                //show board and DailyReward info panel
                if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0)
                {
                    // The daily reward popup appears only when the info controller reports today's
                    // first login.
                    if (MainDatabase.getInstance().getEPlayerInfoController().todayIsFirstLogin())
                    {
                        GameObject dailyReward_obj = Instantiate(Resources.Load("Prefabs/common/GetItemPanel") as GameObject, GameObject.Find("Menu Canvas").transform, false);
                        dailyReward_obj.GetComponent<GetItemPanel>().SetDailyReward();
                    }

                    // isBoardAppear keeps this instance from creating the board twice.
                    if (!isBoardAppear)
                    {
                        Instantiate(Resources.Load("Prefabs/common/Board/BoardPanel") as GameObject, GameObject.Find("Menu Canvas").transform, false);
                        isBoardAppear = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Q, W, E and R grant 10, 100, 500 and 1000 experience and print the new and maximum values.
    /// </summary>
    void DebugMode()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            GameControler.GainExp(10);
            print("exp = " + MainDatabase.getInstance().getEPlayerCondition().EExp + " MaxExp = " + MainDatabase.getInstance().getEPlayerCondition().EMaxExp);
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            GameControler.GainExp(100);
            print("exp = " + MainDatabase.getInstance().getEPlayerCondition().EExp + " MaxExp = " + MainDatabase.getInstance().getEPlayerCondition().EMaxExp);
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            GameControler.GainExp(500);
            print("exp = " + MainDatabase.getInstance().getEPlayerCondition().EExp + " MaxExp = " + MainDatabase.getInstance().getEPlayerCondition().EMaxExp);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            GameControler.GainExp(1000);
            print("exp = " + MainDatabase.getInstance().getEPlayerCondition().EExp + " MaxExp = " + MainDatabase.getInstance().getEPlayerCondition().EMaxExp);
        }
    }

    /// <summary>
    /// Writes the current HP plus gainHp, for example 100 + 30 = 130, with no clamp in this method.
    /// </summary>
    public static void GainHp(int gainHp)
    {
        MainDatabase.getInstance().getEPlayerConditionController().update_EHP(MainDatabase.getInstance().getEPlayerCondition().EHP + gainHp);
    }

    public static void UseHp(int useHp)
    {
        MainDatabase.getInstance().getEPlayerConditionController().update_EHP(MainDatabase.getInstance().getEPlayerCondition().EHP - useHp);
    }

    public static void GainMp(int gainMp)
    {
        MainDatabase.getInstance().getEPlayerConditionController().update_EMP(MainDatabase.getInstance().getEPlayerCondition().EMP + gainMp);
    }

    public static void UseMp(int useMp)
    {
        // The MP timestamp is updated only when MP is at or above EMaxMP before the spend; the
        // lowered value is written afterwards.
        if (MainDatabase.getInstance().getEPlayerCondition().EMP >= MainDatabase.getInstance().getEPlayerCondition().EMaxMP)
        {
            MainDatabase.getInstance().getEPlayerConditionController().update_EMPLastUpateTime();
        }//if money will not increase, update last time

        MainDatabase.getInstance().getEPlayerConditionController().update_EMP(MainDatabase.getInstance().getEPlayerCondition().EMP - useMp);
    }

    public static void GainExp(int gainExp)
    {
        MainDatabase.getInstance().getEPlayerConditionController().update_EExp(MainDatabase.getInstance().getEPlayerCondition().EExp + gainExp);
    }

    /// <summary>
    /// Crystal coin and game point changes, both gain and use, update their last update time after
    /// writing the value.
    /// </summary>
    public static void GainCoin(int gainCoin)
    {
        MainDatabase.getInstance().getECrystalWalletController().update_ECrystalCoin(MainDatabase.getInstance().getECrystalWallet().ECrystalCoin + gainCoin);
        MainDatabase.getInstance().getECrystalWalletController().update_ECrystalCoinLastUpateTime();
    }

    public static void UseCoin(int useCoin)
    {
        MainDatabase.getInstance().getECrystalWalletController().update_ECrystalCoin(MainDatabase.getInstance().getECrystalWallet().ECrystalCoin - useCoin);

        MainDatabase.getInstance().getECrystalWalletController().update_ECrystalCoinLastUpateTime();
    }

    public static void GainGp(int gainGp)
    {
        MainDatabase.getInstance().getEGamePointController().update_EGamePoint(MainDatabase.getInstance().getEGamePoint().EGamePointTotal + gainGp);
        MainDatabase.getInstance().getEGamePointController().update_EGamePointLastUpateTime();
    }

    public static void UseGp(int useGp)
    {
        MainDatabase.getInstance().getEGamePointController().update_EGamePoint(MainDatabase.getInstance().getEGamePoint().EGamePointTotal - useGp);

        MainDatabase.getInstance().getEGamePointController().update_EGamePointLastUpateTime();
    }

    public static void GainUnlock(int gainUnlock)
    {
        MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes + gainUnlock);
    }

    public static void UseUnlock(int useUnlock)
    {
        // As in UseMp, the unlock timestamp is updated only when the count is at or above
        // ECrystalUnlockMaxTimes before the spend.
        if (MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes >= MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes)
        {
            MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockUpateTime();
        }

        MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes - useUnlock);
    }

    /// <summary>
    /// Adds getAmount to an item the player already holds, and a negative amount removes items, as
    /// Evolution does. A new item is written only when its config exists, and an unknown key
    /// changes nothing.
    /// </summary>
    public static void GetItem(string itemKey, int getAmount)
    {
        if (MainDatabase.getInstance().getEPlayerItemPackage().Contains(itemKey))//itemKey有資料
        {
            int amount = int.Parse(MainDatabase.getInstance().getEPlayerItemPackage()[itemKey].ToString());
            MainDatabase.getInstance().getEPlayerItemPackageController().update_EItem(itemKey, amount + getAmount);
        }
        else if (MainDatabase.getInstance().getEItemConfig(itemKey) != null)//itemKey於config中存在資料
        {
            MainDatabase.getInstance().getEPlayerItemPackageController().update_EItem(itemKey, getAmount);
        }
    }

    /// <summary>
    /// A character not yet in the package is written with getAmount as its count; an existing one
    /// has getAmount added to its count.
    /// </summary>
    public static void GetExist(string existID, int getAmount)
    {
        if (!MainDatabase.getInstance().getEPlayerExisterPackage().Contains(existID))//itemKey不存在
        {
            MainDatabase.getInstance().getEPlayerExisterPackageController().update_EExisterCount(existID, getAmount);
        }
        else//itemKey存在
        {
            EExisterInfo existInfo = MainDatabase.getInstance().getEPlayerExisterPackage()[existID] as EExisterInfo;
            int amount = existInfo.EExisterCount;
            MainDatabase.getInstance().getEPlayerExisterPackageController().update_EExisterCount(existID, amount + getAmount);
        }
    }
}
