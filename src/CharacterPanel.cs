/*
 * Builds the character list. Each time it is enabled, it flags the character panel open and
 * creates one CharacterCard per owned character, ordered by ID. Disabling it clears the flag and
 * backs out of an open character state view.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterPanel : MonoBehaviour
{
    ArrayList characterList = new ArrayList();

    private void OnEnable()
    {
        gameObject.name = "CharacterPanelContent";
        IsPanelsOnBoard.characterPanel = true;
        SetPanel();
    }

    public void SetPanel()
    {
        // Cards from an earlier build are destroyed first, so a rebuild does not duplicate them.
        foreach(GameObject game in characterList)
        {
            Destroy(game);
        }

        Hashtable eExisterInfoList = MainDatabase.getInstance().getEPlayerExisterPackage();
        ArrayList existerIDList = new ArrayList(eExisterInfoList.Keys);
        // Keys are sorted as strings, so IDs are ordered by their text, not their numeric value.
        existerIDList.Sort();
        foreach (string key in existerIDList)
        {
            // Characters with a count of zero or less get no card.
            if (((EExisterInfo)MainDatabase.getInstance().getEPlayerExisterPackage()[key]).EExisterCount > 0)
            {
                GameObject characterCard = Instantiate(Resources.Load<GameObject>("Prefabs/common/Character/CharacterCard"),
                                                        transform, false);
                CharacterScript script = characterCard.GetComponent<CharacterScript>();
                script.SetCharacterCard(key, MainDatabase.getInstance().getExisterConfig(key));

                characterList.Add(characterCard);
            }
        }
    }

    private void OnDisable()
    {
        IsPanelsOnBoard.characterPanel = false;

        // An open character state view is closed along with the list it came from.
        if (IsPanelsOnBoard.characterStatePanel)
        {
            GameObject.Find("CharacterState").GetComponent<CharacterState>().Back();
        }
    }
}
