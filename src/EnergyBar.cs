/*
 * Keeps the player's HP and MP bars in step with the shared database on each frame once it is
 * ready. The first ready frame checks once for active max-HP and max-MP boosts, raising the
 * maximum and scheduling a revert at the end of the boost window. Every ready frame then clamps HP
 * and MP into zero to maximum, runs the MP recovery state and draws the bars. MP recovery credits
 * missed cycles on leaving the full state, then adds one step per cycle through an Invoke chain
 * until MP is full again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBar : MonoBehaviour
{
    public Image hpBarImage, mpBarImage;
    public Text hpBarText, mpBarText;
    private float hp, mp, hpMax, mpMax;
    /// <summary>
    /// Set from outside; the next MP check fills HP and MP to their maxima and clears it.
    /// </summary>
    public bool isLevelUp;
    /// <summary>
    /// isMpFull starts true so the first check that finds MP below maximum starts recovery; the two
    /// max-changed flags stop a second revert from being scheduled while a boost is live.
    /// </summary>
    private bool isMpFull = true, isHpMpChecked = false, isHpMaxChanged = false, isMpMaxChanged = false;
    /// <summary>
    /// Seconds between recovery steps, truncated to int when passed to Invoke.
    /// </summary>
    private double mpRecoveryCycle = 30;
    private double hpMaxChangedLeftTime, mpMaxChangedLeftTime;

    void Update()
    {
        if (MainDatabase.getInstance().isReady())
        {
            if (!isHpMpChecked)
            {
                isHpMpChecked = true;
                HpMpChangedCheck();
            }
            SetEnergy();
            MpRecoveryCheck();
            DrawEnergyBar();
        }

    }
    public void HpMpChangedCheck()
    {
        //取得數據
        EPlayerConditionUsage EPlayerConditionUsage = MainDatabase.getInstance().getEPlayerConditionUsage();
        ELevelConfig ELevelConfig = MainDatabase.getInstance().getELevelConfig(
                    MainDatabase.getInstance().getEPlayerCondition().ELevel);

        //HP變更
        if (EPlayerConditionUsage.EHP_Usage == 1 && !isHpMaxChanged)
        {
            isHpMaxChanged = true;
            SetHpMax();
            // Time left in an 1800 window since the boost was used, e.g. used 600 ago leaves 1200
            // before the revert runs; Invoke finds the method by its name string, so renaming
            // HpMaxChangeRevert stops the revert without any error.
            hpMaxChangedLeftTime = 1800 - (DatabaseUtility.getUpateTime() - EPlayerConditionUsage.EHP_UsageTime);
            Invoke("HpMaxChangeRevert", (float)hpMaxChangedLeftTime);
        }

        //MP變更
        if ((EPlayerConditionUsage.EMP_Usage == 1 && !isMpMaxChanged))
        {
            isMpMaxChanged = true;
            SetMpMax();
            // Same window for MP, ending in MpMaxChangeRevert.
            mpMaxChangedLeftTime = 1800 - (DatabaseUtility.getUpateTime() - EPlayerConditionUsage.EMP_UsageTime);
            Invoke("MpMaxChangeRevert", (float)mpMaxChangedLeftTime);
        }
    }
    private void MpRecoveryCheck()
    {
        //當mp無法恢復時起始恢復計畫
        if (isMpFull)
        {
            if (MainDatabase.getInstance().getEPlayerCondition().EMP < MainDatabase.getInstance().getEPlayerCondition().EMaxMP)
            {
                isMpFull = false;
                // Entering the not-full state starts one Invoke chain; the isMpFull flag keeps a
                // second chain from starting, and MpRecoveryFirstTime drops any pending call.
                MpRecoveryFirstTime();
            }
        }
        //當Mp恢復後結束恢復計畫
        else
        {
            if (MainDatabase.getInstance().getEPlayerCondition().EMP >= MainDatabase.getInstance().getEPlayerCondition().EMaxMP)
            {
                isMpFull = true;
            }
        }

        //當升級後HP、MP補滿
        if (isLevelUp)
        {
            // Cleared before the updates so the refill happens once per level-up.
            isLevelUp = false;
            MainDatabase.getInstance().getEPlayerConditionController().update_EHP(MainDatabase.getInstance().getEPlayerCondition().EMaxHP);
            MainDatabase.getInstance().getEPlayerConditionController().update_EMP(MainDatabase.getInstance().getEPlayerCondition().EMaxMP);
        }

    }

    //HP裝備加成過期清除
    private void HpMaxChangeRevert()
    {
        EPlayerConditionUsageController EPlayerConditionUsageController = MainDatabase.getInstance().getEPlayerConditionUsageController();
        // Usage and limit are zeroed before SetHpMax so the recomputed maximum leaves out the
        // boost; clearing the flag lets a later HpMpChangedCheck schedule a new revert.
        EPlayerConditionUsageController.update_EHP_Usage(0);
        EPlayerConditionUsageController.update_EHP_Limit(0);
        SetHpMax();
        isHpMaxChanged = false;
        hpMaxChangedLeftTime = 0;
    }

    //MP裝備加成過期清除
    private void MpMaxChangeRevert()
    {
        EPlayerConditionUsageController EPlayerConditionUsageController = MainDatabase.getInstance().getEPlayerConditionUsageController();
        // Same order for MP: clear the boost, then recompute the maximum.
        EPlayerConditionUsageController.update_EMP_Usage(0);
        EPlayerConditionUsageController.update_EMP_Limit(0);
        SetMpMax();
        isMpMaxChanged = false;
        mpMaxChangedLeftTime = 0;
    }


    private void MpRecovery()
    {
        // The chain ends here once MpRecoveryCheck has marked MP full; no further Invoke is
        // queued.
        if (!isMpFull)
        {
            GameControler.GainMp(MainDatabase.getInstance().getEPlayActionConfig().MPRCRate);
            MainDatabase.getInstance().getEPlayerConditionController().update_EMPLastUpateTime();
            Invoke("MpRecovery", (int)mpRecoveryCycle);
        }
    }
    //頭回回復計算法門
    private void MpRecoveryFirstTime()
    {
        double elapseTime = DatabaseUtility.getUpateTime() - MainDatabase.getInstance().getEPlayerCondition().EMPLastUpateTime;
        // Whole cycles only, e.g. 95 elapsed with a 30 cycle gives 3 steps of MPRCRate; the
        // last-update time is then reset to now, so the leftover 5 is not carried over.
        int multipleTime = (int)(elapseTime / mpRecoveryCycle);
        GameControler.GainMp(MainDatabase.getInstance().getEPlayActionConfig().MPRCRate * multipleTime);
        MainDatabase.getInstance().getEPlayerConditionController().update_EMPLastUpateTime();
        // A call still pending from the chain that ran before MP was full is dropped.
        CancelInvoke("MpRecovery");
        Invoke("MpRecovery", (int)mpRecoveryCycle);
    }


    public static void SetHpMax()
    {
        // Maximum is the level base plus the guardian's summon parameter scaled by its
        // summon-level percent, plus the boost limit, truncated: base 100, parameter 50, rate 20,
        // limit 30 gives 100 + 60 + 30 = 190.
        int hp = MainDatabase.getInstance().getELevelConfig(MainDatabase.getInstance().getEPlayerCondition().ELevel).HPMax;
        int hpLimit = MainDatabase.getInstance().getEPlayerConditionUsage().EHP_Limit;
        int para1 = MainDatabase.getInstance().getExisterConfig(MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID).SummonPara1;
        EExisterInfo exister = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBook()[
        MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID];
        float multiple = MainDatabase.getInstance().getEExisterSummonLevelConfig(exister.EExisterSummonUsageLevel).HPPlusRate * 0.01f;
        MainDatabase.getInstance().getEPlayerConditionController().update_EMaxHP((int)(hp + para1 * (1 + multiple) + hpLimit));
    }

    public static void SetMpMax()
    {
        // Same formula for MP with SummonPara2 and MPPlusRate.
        int mp = MainDatabase.getInstance().getELevelConfig(MainDatabase.getInstance().getEPlayerCondition().ELevel).MPMax;
        int mpLimit = MainDatabase.getInstance().getEPlayerConditionUsage().EMP_Limit;
        int para2 = MainDatabase.getInstance().getExisterConfig(MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID).SummonPara2;
        EExisterInfo exister = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBook()[
        MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID];
        float multiple = MainDatabase.getInstance().getEExisterSummonLevelConfig(exister.EExisterSummonUsageLevel).MPPlusRate * 0.01f;
        MainDatabase.getInstance().getEPlayerConditionController().update_EMaxMP((int)(mp + para2 * (1 + multiple) + mpLimit));
    }


    private void SetEnergy()
    {
        //取HP，最大HP，MP，最大MP
        hp = MainDatabase.getInstance().getEPlayerCondition().EHP;
        mp = MainDatabase.getInstance().getEPlayerCondition().EMP;
        ELevelConfig ELevelConfig = MainDatabase.getInstance().getELevelConfig(
            MainDatabase.getInstance().getEPlayerCondition().ELevel);
        hpMax = MainDatabase.getInstance().getEPlayerCondition().EMaxHP;
        mpMax = MainDatabase.getInstance().getEPlayerCondition().EMaxMP;

        //能量溢出上限
        if (hp > hpMax)
        {
            MainDatabase.getInstance().getEPlayerConditionController().update_EHP((int)hpMax);
        }

        //能量溢出下限
        if (hp < 0)
        {
            MainDatabase.getInstance().getEPlayerConditionController().update_EHP(0);
        }

        if (mp > mpMax)
        {
            MainDatabase.getInstance().getEPlayerConditionController().update_EMP((int)mpMax);
        }
        if (mp < 0)
        {
            MainDatabase.getInstance().getEPlayerConditionController().update_EMP(0);
        }
    }

    private void DrawEnergyBar()
    {
        // Fill is the current-to-max ratio, e.g. 50 of 200 fills a quarter, and the text reads
        // 50/200.
        hpBarImage.fillAmount = hp / hpMax;
        hpBarText.text = hp + "/" + hpMax;

        mpBarImage.fillAmount = mp / mpMax;
        mpBarText.text = mp + "/" + mpMax;
    }

}
