/*
 * Fills one card in the character list from an exister config and the player's saved level data,
 * and opens the detail panel when the card is touched. The card's GameObject is renamed to the
 * summon name, which is how CharacterState later finds and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterScript : MonoBehaviour
{
    public EExisterConfig existerConfig;
    public string key;

    public Image headImage;
    public Button card;
    public Text nameText;

    public Image expImage;
    public Text levelText;

    public Image guardianImage;

    public void SetCharacterCard(string key, EExisterConfig existerConfig)
    {
        this.existerConfig = existerConfig;
        this.key = key;

        name = existerConfig.SummonName;

        // SummonImage is a Resources path for the card's head sprite.
        headImage.sprite = Resources.Load(existerConfig.SummonImage, typeof(Sprite)) as Sprite;

        nameText.text = existerConfig.SummonName;

        if (MainDatabase.getInstance().getEPlayerConditionGuardian().EGuardianID == key)
        {
            guardianImage.enabled = true;
        }

        EExisterInfo existInfo = MainDatabase.getInstance().getEPlayerExisterBook()[key] as EExisterInfo;
        // MPPlusRate is a percent turned into a fraction, so a rate of 50 fills the exp bar to
        // 0.5.
        float levelRate = MainDatabase.getInstance().getEExisterSummonLevelConfig(existInfo.EExisterSummonUsageLevel).MPPlusRate * 0.01f;
        levelText.text = "Lv. " + existInfo.EExisterSummonUsageLevel;
        expImage.fillAmount = levelRate;
    }

    public void OnCardTouched()
    {
        // Spawns the detail panel under Menu Canvas with its local layout kept, then hands it this
        // card's key and config.
        GameObject existCharacterBackground = Instantiate(Resources.Load("Prefabs/common/Character/CharacterState_Background") as GameObject, GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
        existCharacterBackground.GetComponent<CharacterState>().SetCharacterStatePanel(key, existerConfig);
    }
}
