/*
 * Shows a character next to its evolved form. Once the Animation component reports nothing
 * playing, Update calls OK, which opens a new detail panel for the evolved form and destroys this
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvolutionPanel : MonoBehaviour
{
    public Image beforeImage;
    public Image afterImage;

    string afterID;
    EExisterConfig afterConfig;

    public void SetPanel(EExisterConfig config)
    {
        afterID = config.SummonEvolutionNext;
        // Keeps the evolved form's id and config so OK can open its detail panel.
        afterConfig = MainDatabase.getInstance().getExisterConfig(afterID);

        beforeImage.sprite = Resources.Load(config.SummonImage, typeof(Sprite)) as Sprite;
        afterImage.sprite = Resources.Load(afterConfig.SummonImage, typeof(Sprite)) as Sprite;
    }

    public void OK()
    {
        GameObject existCharacterBackground = Instantiate(Resources.Load("Prefabs/common/Character/CharacterState_Background") as GameObject, GameObject.Find("Menu Canvas").GetComponent<Transform>(), false);
        existCharacterBackground.GetComponent<CharacterState>().SetCharacterStatePanel(afterID, afterConfig);

        Destroy(gameObject);
    }

    private void Update()
    {
        if (!GetComponent<Animation>().isPlaying)
        {
            OK();
        }
    }
}
