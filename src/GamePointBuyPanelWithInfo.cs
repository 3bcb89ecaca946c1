/*
 * Shows the merged contact details for confirmation and, on OK, records them through the
 * ItemScript under the stored card before closing itself and the GPBuyInfoInput panel. While it is
 * open, its enable flag blocks that input panel's buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePointBuyPanelWithInfo : MonoBehaviour {
    public Text titleText;
    public Text userNameText;
    public Text userPhoneText;
    public Text userEmailText;
    public Text userAddressText;
    private GameObject card;
    private string mode;

    void OnEnable () {
        this.name = "GamePointBuyPanelWithInfo";
        IsPanelsOnBoard.gamePointBuyPanelWithInfo = true;
    }

    private void OnDisable () {
        IsPanelsOnBoard.gamePointBuyPanelWithInfo = false;
    }

    public void SetPanel(string itemName, string userName, string userPhone, string userEmail, string userAddress, GameObject card, string mode) {
        this.card = card;
        this.mode = mode;
        titleText.text = "確定兌換" + itemName + "?";
        userNameText.text = userName;
        userPhoneText.text = userPhone;
        userEmailText.text = userEmail;
        userAddressText.text = userAddress;
    }

    public void OK (){
            // The record takes the displayed texts, so what the player saw is what gets stored.
            card.GetComponentInChildren<ItemScript>().SetRecord(userNameText.text, userAddressText.text, userPhoneText.text, userEmailText.text);
            this.GetComponent<ItemPanelAnimetion> ().Close (); 
            // Found by name, so GPBuyInfoInput must still carry the name its OnEnable sets.
            GameObject.Find("GPBuyInfoInput").GetComponent<ItemPanelAnimetion>().Close();
    }

    public void Cancel () {
        this.GetComponent<ItemPanelAnimetion> ().Close ();
    }
}
