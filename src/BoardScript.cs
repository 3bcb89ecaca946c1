/*
 * Fills the board panel with entries from the database's board table each time the panel is
 * enabled. The keys are sorted once, then two passes create a BoardItem for each active config.
 * Type 1 entries come first and type 0 entries follow, and within each type the order follows the
 * key sort. IsPanelsOnBoard.boardPanel stays true while the panel is enabled, and OK destroys the
 * panel.
 */
using System.Collections;
using UnityEngine;

public class BoardScript : MonoBehaviour
{
    public GameObject content;
    public GameObject boardItem;
    private ArrayList boardItemList = new ArrayList();

    void OnEnable(){
        name = "Board";
        IsPanelsOnBoard.boardPanel = true;

        // If the database is not ready, no items are created until the panel is enabled again.
        if(MainDatabase.getInstance().isReady()){
            var Table = MainDatabase.getInstance().getEBoardTable();
            ArrayList keyList = new ArrayList(Table.Keys);
            // Sorting the keys fixes the display order, because Hashtable key order is not
            // defined.
            keyList.Sort();
            // 系統公告
            for(int i = 0; i < keyList.Count; i++){
                string key     = (string)keyList[i];
                EBoardConfig c = (EBoardConfig)Table[key];
                // Both passes walk the same sorted list, and only EBoardType and isActive decide
                // whether an entry appears. Entries with any other type are never shown.
                if(c.EBoardType == 1 && c.isActive()){
                    // Passing false places each item in the content layout instead of keeping a
                    // world position.
                    GameObject obj = Instantiate(boardItem, content.transform, false);
                    obj.GetComponent<BoardItem>().ETitle.text = c.ETitle;
                    obj.GetComponent<BoardItem>().EDescription.text = c.EDescription;
                }
            }
            // 一般公告
            for(int i = 0; i < keyList.Count; i++){
                string key     = (string)keyList[i];
                EBoardConfig c = (EBoardConfig)Table[key];
                if(c.EBoardType == 0 && c.isActive()){
                    GameObject obj = Instantiate(boardItem, content.transform, false);
                    obj.GetComponent<BoardItem>().ETitle.text = c.ETitle;
                    obj.GetComponent<BoardItem>().EDescription.text = c.EDescription;
                }
            }
        }     
    }
    
    void OnDisable(){
        IsPanelsOnBoard.boardPanel = false;
    }
    
    public void OK(){
        Destroy(gameObject);
    }
}
