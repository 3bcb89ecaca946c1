/*
 * Shows one item's icon and name, names its object after the item, and destroys itself three
 * seconds after SetCard through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetItemCard : MonoBehaviour {

    public Image itemImage;
    public Text itemName;
	
    public void SetCard(string id){
        EItemConfig item = MainDatabase.getInstance().getEItemConfig(id);
        this.name = item.A_IT_Name;
        itemImage.sprite = Resources.Load< Sprite > ( item.A_IT_Image );
        itemName.text = item.A_IT_Name;
        Invoke("Disapper", 3f);
    }

    /// <summary>
    /// Invoke calls this method by its name as a string, so renaming it stops the timed removal.
    /// </summary>
    void Disapper(){
        Destroy(this.gameObject);
    }
}
