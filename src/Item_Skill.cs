/*
 * Static helpers that apply skill and item effects. Each config holds a hashtable of function keys
 * mapped to values. The code switches on the key, parses the value as an int and calls the
 * matching effect on the summon UI or the player data in MainDatabase. Each call reports whether
 * an effect was applied. UseSkill first requires HP and MP at or above the given costs but does
 * not deduct them. The string overload of UseItem also checks that the item may be used in the
 * active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Item_Skill : MonoBehaviour
{
    private static Dictionary<string,int> SkillDictionary;
    private static Dictionary<string, int> ItemDictionary;

    /// <summary>
    /// Returns true when at least one effect was applied after the last unrecognized key. If HP or
    /// MP is short, a toast is shown and false is returned.
    /// </summary>
    public static bool UseSkill(ESkillConfig skill, int hpCost, int mpCost) {
        bool useSuccess = false;

        //check hp, mp enough
        if (MainDatabase.getInstance().getEPlayerCondition().EHP >= hpCost && MainDatabase.getInstance().getEPlayerCondition().EMP >= mpCost) {
            // Needs an active object named TargetCanvas with SummonProcess and NewSummonBar among
            // its children; all three are fetched before any key is looked at.
            TargetCanvas targetCanvas = GameObject.Find("TargetCanvas").GetComponent<TargetCanvas>();
            SummonProcess summonProcess = targetCanvas.GetComponentInChildren<SummonProcess>();
            NewSummonBar summonBar = targetCanvas.GetComponentInChildren<NewSummonBar>();

            //for each function
            foreach (DictionaryEntry function in skill.SkillFunctionHashtable) {

                // Iteration follows Hashtable order, which is not the order the entries were
                // added. A key's suffix sets the duration passed as the second argument; for
                // example, B_SummonIndexMoveSpeed20Sec with value 3 calls ChangeSpeed(3, 20).
                switch (function.Key.ToString()) {
                    //Summon Energy
                    case "B_SummonEnergy":
                        // Energy gain always counts as applied. Most other branches count only
                        // when the component returns true.
                        targetCanvas.GainEnergyBySkill(int.Parse(function.Value.ToString()));
                        useSuccess = true;
                        break;

                    //Summon Process Decress Speed
                    case "B_SummonProcessLossSpeed10Sec":
                        if (summonProcess.ChangeDecressSpeed(int.Parse(function.Value.ToString()), 10))
                            useSuccess = true;
                        break;

                    //Summon Index Move Speed
                    case "B_SummonIndexMoveSpeed10Sec":
                        if (summonBar.ChangeSpeed(int.Parse(function.Value.ToString()), 10))
                            useSuccess = true;
                        break;

                    case "B_SummonIndexMoveSpeed20Sec":
                        if (summonBar.ChangeSpeed(int.Parse(function.Value.ToString()), 20))
                            useSuccess = true;
                        break;

                    //Reduce Difficulty
                    case "B_SummonDifficult10Sec":
                        if (summonBar.ChangeDifficulty(int.Parse(function.Value.ToString()), 10))
                            useSuccess = true;
                        break;

                    case "B_SummonDifficult5Sec":
                        if (summonBar.ChangeDifficulty(int.Parse(function.Value.ToString()), 5))
                            useSuccess = true;
                        break;

                    //Energy Gain Ratio
                    case "B_GetSummonEnergy10Sec":
                        if (targetCanvas.ChangeGainEnergyRatio(int.Parse(function.Value.ToString()), 10))
                            useSuccess = true;
                        break;

                    case "B_GetSummonEnergy5Sec":
                        if (targetCanvas.ChangeGainEnergyRatio(int.Parse(function.Value.ToString()), 5))
                            useSuccess = true;
                        break;

                    //HP Heal
                    case "B_HPHeal":
                        // Healing is skipped at full HP, so that entry leaves the result
                        // unchanged.
                        if (MainDatabase.getInstance().getEPlayerCondition().EHP < MainDatabase.getInstance().getEPlayerCondition().EMaxHP) {
                            GameControler.GainHp(int.Parse(function.Value.ToString()));
                            useSuccess = true;
                        }
                        break;

                    //Summon Extra HP Consum
                    case "B_HPConsum10Sec":
                        if (targetCanvas.setExtraHpCost(int.Parse(function.Value.ToString()), 10))
                            useSuccess = true;
                        break;

                    case "B_HPConsum20Sec":
                        if (targetCanvas.setExtraHpCost(int.Parse(function.Value.ToString()), 20))
                            useSuccess = true;
                        break;

                    //Summon Time
                    case "B_SummonTime":
                        Timer.AddTime(int.Parse(function.Value.ToString()));
                        useSuccess = true;
                        break;

                    default:
                        // An unrecognized key sets the result back to false, even after an earlier
                        // effect was applied.
                        useSuccess = false;
                        break;
                }
            }
        }
        else if (MainDatabase.getInstance().getEPlayerCondition().EHP < hpCost) {
            ToastScript.BuildToast("願力不足");
        }
        else if (MainDatabase.getInstance().getEPlayerCondition().EMP < mpCost) {
            ToastScript.BuildToast("魂能不足");
        }

        return useSuccess;
    }

    /// <summary>
    /// Applies the effects without any scene check; the string overload adds that check. The
    /// true/false rules are the same as in UseSkill.
    /// </summary>
    public static bool UseItem(EItemConfig item) {
        bool useSuccess = false;

        //for each function
        foreach (DictionaryEntry function in item.ItemFunctionHashtable) {

            switch (function.Key.ToString()) {
                //HP Heal
                case "C_HPHeal":
                    if (MainDatabase.getInstance().getEPlayerCondition().EHP < MainDatabase.getInstance().getEPlayerCondition().EMaxHP) {
                        GameControler.GainHp(int.Parse(function.Value.ToString()));
                        useSuccess = true;
                        // The recovery sound plays only when healing actually happens.
                        SEControl.Play(Resources.Load<AudioClip>(SEControl.recoveryPath));
                    }
                    break;

                //MP Heal
                case "C_MPHeal":
                    if (MainDatabase.getInstance().getEPlayerCondition().EMP < MainDatabase.getInstance().getEPlayerCondition().EMaxMP) {
                        GameControler.GainMp(int.Parse(function.Value.ToString()));
                        useSuccess = true;
                        SEControl.Play(Resources.Load<AudioClip>(SEControl.recoveryPath));
                    }
                    break;

                //Increase HP Max Temporary
                case "C_MaxHP30Min":
                    // A usage flag of 0 means the boost is not active. Setting it to 1 with a
                    // limit of 500 blocks a second use while the boost is on.
                    if (MainDatabase.getInstance().getEPlayerConditionUsage().EHP_Usage == 0) {
                        MainDatabase.getInstance().getEPlayerConditionUsageController().update_EHP_Usage(1);
                        MainDatabase.getInstance().getEPlayerConditionUsageController().update_EHP_Limit(500);
                        GameObject.Find("InformationBar").GetComponent<EnergyBar>().HpMpChangedCheck();
                        useSuccess = true;
                    }
                    break;

                //Increase MP Max Temporary
                case "C_MaxMP30Min":
                    if (MainDatabase.getInstance().getEPlayerConditionUsage().EMP_Usage == 0) {
                        MainDatabase.getInstance().getEPlayerConditionUsageController().update_EMP_Usage(1);
                        MainDatabase.getInstance().getEPlayerConditionUsageController().update_EMP_Limit(500);
                        // The MP timestamp is refreshed only when MP is already at or above the
                        // max.
                        if (MainDatabase.getInstance().getEPlayerCondition().EMP >= MainDatabase.getInstance().getEPlayerCondition().EMaxMP)
                            MainDatabase.getInstance().getEPlayerConditionController().update_EMPLastUpateTime();
                        GameObject.Find("InformationBar").GetComponent<EnergyBar>().HpMpChangedCheck();
                        useSuccess = true;
                    }
                    break;

                //Crystal Unlock
                case "C_CrystalUnlockOnce":
                    if (MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes
                        < MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes) {
                        // The in-memory count is raised first and the new value is then saved. The
                        // guard keeps it at or below the max; for example, 2 of 3 becomes 3, and 3
                        // of 3 is left as it is.
                        MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes++;
                        MainDatabase.getInstance().getEPlayerConditionUnlockController().
                            update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes);
                        useSuccess = true;
                    }
                    break;

                case "C_CrystalUnlockAll":
                        if (MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes
                        < MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes) {
                        // Jumps straight to the maximum; for example, 1 of 3 becomes 3. It does
                        // nothing once the maximum has been reached.
                        MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes
                                                                                   = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes;                             
                        MainDatabase.getInstance().getEPlayerConditionUnlockController().
                                                update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes);
                        useSuccess = true;
                    }
                    break;

                //Crystal Look Add One 30Min
                case "C_CrystalLookAddOne30Min":
                    // No effect and no change to the result.
                    break;

                //Reset Guardian Change Time
                case "C_GuardianTimeReset":
                    MainDatabase.getInstance().getEPlayerConditionGuardianController().update_EGuardianChangeLastUpateTime(0);
                    useSuccess = true;
                    break;

                //Summon Time
                case "C_SummonTimeAdd":
                    Timer.AddTime(int.Parse(function.Value.ToString()));
                    useSuccess = true;
                    break;

                //Summon Reduce Difficult
                case "C_SummonReduceDifficult":
                    // The value is negated and the duration is fixed at 999; for example, 10 calls
                    // ChangeDifficulty(-10, 999). This uses GetComponent on TargetCanvas itself,
                    // whereas UseSkill looks in its children.
                    if (GameObject.Find("TargetCanvas").GetComponent<NewSummonBar>().ChangeDifficulty(int.Parse(function.Value.ToString()) * (-1), 999)) {
                        useSuccess = true;
                    }
                    break;

                //Summon Move Speed
                case "C_SumonMoveSpeed15Sec":
                    if (GameObject.Find("TargetCanvas").GetComponent<NewSummonBar>().ChangeSpeed(int.Parse(function.Value.ToString()), 15)) {
                        useSuccess = true;
                    }
                    break;

                //Summon Process Loss Speed
                case "C_SummonProcessLossSpeed":
                    SummonProcess summonProcess = GameObject.Find("TargetCanvas").GetComponentInChildren<SummonProcess>();
                    // The duration is fixed at 30 here, whereas the skill versions use the
                    // duration in their key.
                    if (summonProcess.ChangeDecressSpeed(int.Parse(function.Value.ToString()), 30)) {
                        useSuccess = true;
                    }
                    break;

                //Evolution
                case "C_EvolutionType":
                    break;

                //Draw Prize
                case "C_Draw":
                    // A draw is allowed while the item count is at most the package size.
                    if (ItemPanel.CountItem() <= MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize) {
                        // The entry's value is passed as the lottery key; a null result shows a
                        // failure toast and leaves the result unchanged.
                        ESurpriseRewardConfig prizeConfig = Lottery.DrawLottery(function.Value.ToString());

                        if (prizeConfig != null) {
                            // Passing false keeps the prefab's local layout under Menu Canvas
                            // rather than its world position.
                            GameObject newPanel = Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemPanel"),
                                                          GameObject.Find("Menu Canvas").transform,
                                                          false);
                            newPanel.GetComponent<GetItemPanel>().SetDrawItem(prizeConfig, "DrawItem");
                            useSuccess = true;
                        }
                        else
                            ToastScript.BuildToast("抽獎失敗");
                    } else
                        ToastScript.BuildToast("道具持有超過上限，請先整理道具或擴充背包");
                    break;

                default:
                    useSuccess = false;
                    break;
            }
        }

        return useSuccess;
    }

    /// <summary>
    /// Looks up the config by key and, when the item's A_UseTime allows it in this scene, applies
    /// the effects from the overload above.
    /// </summary>
    public static bool UseItem(string itemKey) {
        EItemConfig itemConfig = MainDatabase.getInstance().getEItemConfig(itemKey);
        // The && checks timing first, so in a scene where the item is not allowed its effects are
        // never applied and the call returns false.
        return checkItemTiming(itemConfig.A_UseTime) && UseItem(itemConfig);
    }

    /// <summary>
    /// Code 1 allows any scene, 2 only RadarScene and 3 only SummonScene. Code 4 and any other
    /// value return false.
    /// </summary>
    private static bool checkItemTiming(int useTiming) {
        switch (useTiming) {
            //every scene
            case 1:
                return true;

            //only RadarScene
            case 2:
                if (SceneManager.GetActiveScene().name.Equals("RadarScene"))
                    return true;
                else
                    return false;

            //only SummonScene
            case 3:
                if (SceneManager.GetActiveScene().name.Equals("SummonScene"))
                    return true;
                else
                    return false;

            //None use
            case 4:
                return false;

            default:
                return false;
        }
    }
}
