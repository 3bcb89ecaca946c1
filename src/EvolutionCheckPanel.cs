/*
 * Confirmation popup for evolving a character. The evolutionCheckPanel flag tracks whether it is
 * open, and OK closes it, runs Evolution on the CharacterState panel found by name, then plays the
 * evolution sound effect.
 */
using UnityEngine;

using UnityEngine.UI;

public class EvolutionCheckPanel : MonoBehaviour
{
    public Text title;

    void OnEnable()
    {
        gameObject.name = "EvolutionCheckPanel";

        IsPanelsOnBoard.evolutionCheckPanel = true;
    }

    private void OnDisable()
    {
        IsPanelsOnBoard.evolutionCheckPanel = false;
    }

    public void SetPanel(EExisterConfig character)
    {
        title.text = "確定要進化" + character.SummonName + "?";
    }

    public void OK()
    {
        GetComponent<ItemPanelAnimetion>().Close();

        GameObject.Find("CharacterState").GetComponent<CharacterState>().Evolution();

        //play SE
        GameObject.Find("SE").GetComponent<SEControl>().PlaySE(Resources.Load<AudioClip>(SEControl.evolutionPath));

    }

    public void Cancel()
    {
        GetComponent<ItemPanelAnimetion>().Close();
    }
}
