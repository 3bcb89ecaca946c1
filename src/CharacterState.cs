using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Detail panel for one creature: level and skill progress, health and energy with level bonus,
/// evolution cost, guardian and convert actions.
/// </summary>
public class CharacterState : MonoBehaviour
{
    public string key;
    public EExisterConfig character;

    //existInfo
    public Image cImage;
    public Text cName;
    public Text cAmountText;

    //exist summon info
    public Text summonLevelText;
    public Image summonExpImage;

    //exist skill info
    public Text cSkillName;
    public Text cSkillDescription;
    public Text skillLevelText;
    public Image skillExpImage;

    //evolution
    public GameObject evolutionCostGroup;
    public Text[] evolutionCostText;
    public Button evolutionButton;

    //hp_mp
    public Image hpImage;
    public Text hpText;
    public Image mpImage;
    public Text mpText;

    //set guardian
    public Image setGuardian;

    //station
    public Image stationBackground;
    public Text stationText;

    //evolution
    public GameObject evolutionPanel;

    bool isGuradian;

    int amount;

    /// <summary>
    /// Seconds between guardian changes, compared against the stored last change time.
    /// </summary>
    double guradianChangeTimeLimit = 43200; // 12hr

    /// <summary>
    /// One cost per evolution material, in the order Evolution spends them; 999 stays until a
    /// config fills it in.
    /// </summary>
    int[] evolutionCostList = new int[5]{999,999,999,999,999 };

    /// <summary>
    /// Starts true and is only ever cleared, so one unaffordable cost keeps the button disabled for
    /// this panel instance.
    /// </summary>
    bool canEvolution = true;

    /// <summary>
    /// The panel renames itself so other scripts can find it by the name "CharacterState".
    /// </summary>
    void OnEnable()
    {
        gameObject.name = "CharacterState";

        IsPanelsOnBoard.characterStatePanel = true;

        GameObject.Find("CharacterPanel").GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Also closes the convert and evolve confirmation panels, which act on this panel and would be
    /// left without a target.
    /// </summary>
    void OnDisable()
    {
        IsPanelsOnBoard.characterStatePanel = false;

        GameObject.Find("CharacterPanel").GetComponent<Image>().enabled = true;

        if (IsPanelsOnBoard.discardCharacterPanel)
        {
            GameObject.Find("DiscardCharacter").GetComponent<DiscardCharacter>().ClosePanel();
        }

        if (IsPanelsOnBoard.evolutionCheckPanel)
        {
            GameObject.Find("EvolutionCheckPanel").GetComponent<ItemPanelAnimetion>().Close();
        }
    }

    public void SetCharacterStatePanel(string key, EExisterConfig character)
    {
        this.key = key;
        this.character = character;

        //set Eexist config
        cImage.sprite = Resources.Load(character.SummonImage, typeof(Sprite)) as Sprite;

        cName.text = character.SummonName;

        //set exist summon level
        EExisterInfo exist_info = MainDatabase.getInstance().getEPlayerExisterBook()[key] as EExisterInfo;
        int usageTime = exist_info.EExisterSummonUsageTimes;
        // Level minus one gives the threshold where the current level started; the bar measures
        // progress from there.
        int usageMin = MainDatabase.getInstance().getEExisterSummonLevelConfig(exist_info.EExisterSummonUsageLevel - 1).SummonMax;
        int usageMax = MainDatabase.getInstance().getEExisterSummonLevelConfig(exist_info.EExisterSummonUsageLevel).SummonMax;

        float levelRate = MainDatabase.getInstance().getEExisterSummonLevelConfig(exist_info.EExisterSummonUsageLevel).MPPlusRate * 0.01f;

        summonLevelText.text = "Lv. " + exist_info.EExisterSummonUsageLevel;
        // With a start of 10, a goal of 30 and 15 uses this fills 0.25; equal thresholds divide by
        // zero.
        summonExpImage.fillAmount = ((float)usageTime - (float)usageMin) / ((float)usageMax - (float)usageMin);

        //set hp_mp
        hpText.text = (character.SummonPara1 * (1+levelRate)).ToString() + " ("+ character.SummonPara1 +"+"+ (character.SummonPara1 * levelRate)+")";
        // Health and energy bars are scaled against 1000, so values above that show a full bar.
        hpImage.fillAmount = (character.SummonPara1 * (1 + levelRate)) / 1000;

        mpText.text = (character.SummonPara2 * (1 + levelRate)).ToString() + " ("+ character.SummonPara2 +"+"+ (character.SummonPara2 * levelRate) + ")";
        mpImage.fillAmount = (character.SummonPara2 * (1 + levelRate)) / 1000;

        //set exist skill info
        ESkillConfig skill = MainDatabase.getInstance().getESkillConfig(character.SummonSkill) as ESkillConfig;
        int skillUsageTime = exist_info.EExisterSkillUsageTimes;
        int skillUsageMin = MainDatabase.getInstance().getEExisterSkillLevelConfig(exist_info.EExisterSkillUsageLevel - 1).UsageMax;
        int skillUsageMax = MainDatabase.getInstance().getEExisterSkillLevelConfig(exist_info.EExisterSkillUsageLevel).UsageMax;

        // MPConsumRate is a percentage taken off the skill cost; CDTime is subtracted from the
        // cooldown as a plain number.
        float skillCostRate = MainDatabase.getInstance().getEExisterSkillLevelConfig(exist_info.EExisterSkillUsageLevel).MPConsumRate * 0.01f;
        int skillCDReduce = MainDatabase.getInstance().getEExisterSkillLevelConfig(exist_info.EExisterSkillUsageLevel).CDTime;

        cSkillName.text = skill.A_SK_Name;
        cSkillDescription.text = skill.A_SK_Description;
        // Cost 40 with a 10 percent rate shows "36 (40-4)".
        cSkillDescription.text = cSkillDescription.text + "\n消耗魂能: " + (skill.A_MP_Cost * (1- skillCostRate)) + " ("+ skill.A_MP_Cost +"-" + (skill.A_MP_Cost * skillCostRate) + ")";
        cSkillDescription.text = cSkillDescription.text + "\n冷卻時間: " + (skill.A_CD_Time - skillCDReduce) + " ("+ skill.A_CD_Time +"-"+ skillCDReduce +")";

        skillLevelText.text = "Lv. " + exist_info.EExisterSkillUsageLevel;
        skillExpImage.fillAmount = ((float)skillUsageTime - (float)skillUsageMin) / ((float)skillUsageMax - (float)skillUsageMin);

        //find character amount
        amount = (MainDatabase.getInstance().getEPlayerExisterPackage()[key] as EExisterInfo).EExisterCount;
        cAmountText.text = "持有數量: " + amount.ToString();

        // Creatures with no materials or no next form hide the cost row and cannot evolve.
        if (character.SummonEvolutionItem.Count > 0 && character.SummonEvolutionNext != string.Empty)
        {
            evolutionCostGroup.SetActive(true);
            // Sorting the keys fixes the order, so slot i matches the i-th material and
            // evolutionCostList[i].
            System.Collections.ArrayList keys = new System.Collections.ArrayList(character.SummonEvolutionItem.Keys);
            keys.Sort();

            // Reads exactly five materials; a config with fewer keys throws here.
            for (int i = 0; i < 5; i++)
            {
                int cost = int.Parse(character.SummonEvolutionItem[keys[i]].ToString());
                // Each material must already be an entry in the player's item package, or the
                // lookup fails.
                int player = int.Parse(MainDatabase.getInstance().getEPlayerItemPackage()[keys[i].ToString()].ToString());
                evolutionCostList[i] = cost;
                evolutionCostText[i].text = evolutionCostList[i].ToString();

                if (player < cost)
                {
                    evolutionCostText[i].color = Color.red;
                    canEvolution = false;
                }
            }
        }
        else
        {
            evolutionCostGroup.SetActive(false);
            canEvolution = false;
        }

        if (canEvolution)
        {
            evolutionButton.interactable = true;
        }
        else
        {
            evolutionButton.interactable = false;
        }

        //set = guardian
        if (Guardian.guardianKey == key)
        {
            setGuardian.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/CharacterPanel/盾牌_點選");
            isGuradian = true;
        }
        else
        {
            setGuardian.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/CharacterPanel/盾牌_未點選");
            isGuradian = false;
        }
    }

    public void SetGuardian()
    {
        if (isGuradian)
        {
            ToastScript.BuildToast("已經是守護神");
        }
        else
        {
            // A change is allowed only once more than 43200 seconds have passed since the last
            // change.
            if (DatabaseUtility.getUpateTime() - MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianChangeLastUpateTime > guradianChangeTimeLimit)
            {
                MainDatabase.getInstance().getEPlayerConditionGuardianController().update_EGuardian(key);
                MainDatabase.getInstance().getEPlayerConditionGuardianController().update_EGuardianChangeLastUpateTime();

                // Clearing isGuardianSet lets the guardian display pick up the new key.
                Guardian.isGuardianSet = false;

                MainDatabase.getInstance().getEExisterGuardianCollection().implementAddEExisterIDCollection(key);

                Guardian.isGuardianSet = false;

                setGuardian.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/CharacterPanel/盾牌_點選");
                isGuradian = true;

                Close();
            }
            else
            {
                ToastScript.BuildToast("更換守護神尚在冷卻中，請稍後再試");
            }
        }
    }

    public void Release()
    {
        // The current guardian cannot be converted, which keeps the guardian pointing at an owned
        // creature.
        if (key == MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID)
        {
            ToastScript.BuildToast("不可轉化守護者");
        }
        else if (ItemPanel.CountItem() > MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize)
        {
            ToastScript.BuildToast("道具持有超過上限，請先整理道具或擴充背包");
        }
        else
        {
            //discard panel
            if (!IsPanelsOnBoard.discardCharacterPanel)
            {
                GameObject discardPanel_obj = Instantiate(Resources.Load("Prefabs/common/Character/DiscardPanel") as GameObject, GameObject.Find("Menu Canvas").transform, false);

                DiscardCharacter discardCharacter = discardPanel_obj.GetComponent<DiscardCharacter>();
                discardCharacter.SetDiscardPanel(key, amount);

                discardPanel_obj.SetActive(true);
            }
        }
    }

    public void SetEvolutionCheckPanel()
    {
        if (!IsPanelsOnBoard.evolutionCheckPanel)
        {
            GameObject evolutionPanel = Instantiate(Resources.Load("Prefabs/common/Character/EvolutionCheckPanel") as GameObject, GameObject.Find("Menu Canvas").transform, false);

            evolutionPanel.GetComponent<EvolutionCheckPanel>().SetPanel(character);
        }
    }

    /// <summary>
    /// Spends the five material costs, then removes one of this creature and adds one of the next
    /// form.
    /// </summary>
    public void Evolution()
    {
        // The item keys follow the same sorted order as the costs filled in by
        // SetCharacterStatePanel.
        GameControler.GetItem("EItem00023", evolutionCostList[0] * -1);
        GameControler.GetItem("EItem00024", evolutionCostList[1] * -1);
        GameControler.GetItem("EItem00025", evolutionCostList[2] * -1);
        GameControler.GetItem("EItem00026", evolutionCostList[3] * -1);
        GameControler.GetItem("EItem00027", evolutionCostList[4] * -1);

        DiscardCharacterWithoutItem(1);

        GameControler.GetExist(character.SummonEvolutionNext, 1);

        // An evolved guardian passes its guardian status to the new form without checking the
        // change cooldown.
        if (MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID == key)
        {
            Guardian.isGuardianSet = false;

            MainDatabase.getInstance().getEPlayerConditionGuardianController().update_EGuardian(character.SummonEvolutionNext);
        }

        EExisterInfo existInfo = (EExisterInfo)MainDatabase.getInstance().getEPlayerExisterBook()[character.SummonEvolutionNext];
        MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterBook(character.SummonEvolutionNext, existInfo.EExisterCount + 1);

        MainDatabase.getInstance().getEExisterEvolutionCollection().implementAddEExisterIDCollection(character.SummonEvolutionNext);

        // Replaces the prefab field with the spawned instance, so a second call would clone that
        // instance instead.
        evolutionPanel = Instantiate(evolutionPanel, GameObject.Find("Menu Canvas").transform, false);
        evolutionPanel.GetComponent<EvolutionPanel>().SetPanel(character);

        // Rebuilds the creature list and destroys this panel; the evolution panel reopens details
        // for the new form.
        Back();
    }

    /// <summary>
    /// Converts the given number of copies into the material item matching the creature's
    /// attribute, one item per copy.
    /// </summary>
    public void DiscardCharacter(int discardAmount)
    {
        amount -= discardAmount;
        MainDatabase.getInstance().getEPlayerExisterPackageController().update_EExisterCount(key, amount);

        string itemID;

        switch (character.SummonAttribute)
        {
            // Attributes 1 to 5 map to the same five materials that evolution consumes.
            case 1:
                itemID = "EItem00023";
                break;

            case 2:
                itemID = "EItem00024";
                break;

            case 3:
                itemID = "EItem00025";
                break;

            case 4:
                itemID = "EItem00026";
                break;

            case 5:
                itemID = "EItem00027";
                break;

            default://for error handle
                itemID = "EItem00001";
                break;
        }

        GameControler.GetItem(itemID, discardAmount);

        cAmountText.text = "持有數量: " + amount.ToString();

        //close panel, destory obj & back
        if (amount <= 0)
        {
            Destroy(GameObject.Find(character.SummonName));

            MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterFoundStatus(key, EExisterInfo.EXISTER_NO_ONE);

            Back();
        }
    }

    /// <summary>
    /// Used by evolution: removes copies without giving materials and does not change the found
    /// status.
    /// </summary>
    public void DiscardCharacterWithoutItem(int discardAmount)
    {
        amount -= discardAmount;
        MainDatabase.getInstance().getEPlayerExisterPackageController().update_EExisterCount(key, amount);

        cAmountText.text = "持有數量: " + amount.ToString();

        //close panel, destory obj & back
        if (amount <= 0)
        {
            Destroy(GameObject.Find(character.SummonName));

            Back();
        }
    }

    /// <summary>
    /// Refreshes the creature list first so it reflects any count change before this panel goes
    /// away.
    /// </summary>
    public void Back()
    {
        GameObject.Find("CharacterPanel").GetComponentInChildren<CharacterPanel>().SetPanel();

        Destroy(gameObject);
    }

    /// <summary>
    /// Closes the detail panel and the creature list together.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);

        GameObject.Find("CharacterPanel").GetComponent<PanelAnimation>().ClosePanel();
        IsPanelsOnBoard.characterPanel = false;
    }
}
