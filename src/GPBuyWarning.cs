/*
 * Names its object, closes itself through ItemPanelAnimetion on OK, and opens the privacy panel
 * under the Menu Canvas rather than under itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPBuyWarning : MonoBehaviour {
    public GameObject privacyPanel;
    void OnEnable () {
        this.name = "GPBuyWarning";
    }

    public void OK () {
        this.GetComponent<ItemPanelAnimetion> ().Close ();
    }

    public void Privacy(){
        Instantiate(privacyPanel, GameObject.Find("Menu Canvas").transform,false);
    }
}
