/*
 * Creates a BookCard for each sorted key in the player's exister book that also exists in the
 * exister table, passing the entry's found status. IsPanelsOnBoard.bookPanel stays true while the
 * panel is enabled. On disable it also closes an open character info panel.
 */
using System.Collections;
using UnityEngine;

public class BookPanel : MonoBehaviour
{
    void OnEnable(){
        gameObject.name = "BookPanel";
        IsPanelsOnBoard.bookPanel = true;
        var table = MainDatabase.getInstance().getEPlayerExisterBook();
        ArrayList keyList = new ArrayList(table.Keys);
        keyList.Sort();

        foreach(string key in keyList){
            // Keys missing from the exister table are skipped, since SetCard loads their config
            // from that table.
            if(MainDatabase.getInstance().getEExisterTable().ContainsKey(key))
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/common/Book/BookCard"), transform, false);
                BookCard card = obj.GetComponent<BookCard>();
                card.SetCard(key, ((EExisterInfo)table[key]).EExisterFoundStatus);
            }
        }
    }
    
    void OnDisable ()
    {
        
        IsPanelsOnBoard.bookPanel = false;
        // The flag is checked so that Find runs only while a character info panel is open.
        if(IsPanelsOnBoard.characterInfoPanel){
            GameObject.Find("CharacterInfoPanel").GetComponent<CharacterInfo>().Close();
        }
        
    }
}
