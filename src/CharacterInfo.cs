/*
 * Fills and runs the detail view for one character, opened over the book panel.
 * SetCharacterInfoPanel copies the image, number, name and description from an EExisterConfig and
 * turns the race and attribute enums into Chinese labels. While enabled, the view hides the
 * BookPanel's own Image and flags itself open; disabling or destroying it restores both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharacterInfo : MonoBehaviour
{
    public Image cImage;
    public Text cNumber;
    public Text cName;
    public Text cDescription;
    public Text race;
    public Text attribute;

    private void OnEnable()
    {
        gameObject.name = "CharacterInfoPanel";
        IsPanelsOnBoard.characterInfoPanel = true;
        // Needs an active object named BookPanel; if there is none, Find returns null and this
        // line throws.
        GameObject.Find("BookPanel").GetComponent<Image>().enabled = false;
    }

    private void OnDisable()
    {
        IsPanelsOnBoard.characterInfoPanel = false;
        GameObject.Find("BookPanel").GetComponent<Image>().enabled = true;
    }

    public void SetCharacterInfoPanel(string key, EExisterConfig character)
    {
        cImage.sprite = Resources.Load<Sprite>(character.SummonImage);
        // Shows the key from its ninth character onward; a key shorter than eight characters makes
        // Substring throw.
        cNumber.text = key.Substring(8);
        cName.text = character.SummonName;
        cDescription.text = character.SummonDescription;
        switch (character.SummonRace)
        {
            case Race.GOD:
                race.text = "神族";
                break;
            case Race.DEMON:
                race.text = "魔族";
                break;
            case Race.DEVIL:
                race.text = "妖族";
                break;
            case Race.ELF:
                race.text = "精靈";
                break;
            case Race.IMAGINARYANIMAL:
                race.text = "幻獸";
                break;
            // Any race not listed gets the unknown label; attributes fall back the same way below.
            default:
                race.text = "未知";
                break;
        }
        switch (character.SummonAttribute)
        {
            case Attribute.FIRE:
                attribute.text = "火";
                break;
            case Attribute.WATER:
                attribute.text = "水";
                break;
            case Attribute.WOOD:
                attribute.text = "木";
                break;
            case Attribute.LIGHT:
                attribute.text = "光";
                break;
            case Attribute.DARK:
                attribute.text = "暗";
                break;
            default:
                attribute.text = "未知";
                break;
        }
    }
    /// <summary>
    /// Removes only this view; OnDisable then restores the book panel's image and clears the flag.
    /// </summary>
    public void Back()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Also closes the book panel behind the view and clears its flag, returning straight to the
    /// menu.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
        GameObject.Find("BookPanel").GetComponent<PanelAnimation>().ClosePanel();
        IsPanelsOnBoard.bookPanel = false;
    }
}
