/*
 * Collects the contact details for a redemption and hands them to a confirmation panel. On enable
 * it raises the gpBuyInfoInput flag, spawns the warning panel as a child and shows the saved
 * player details as default texts. One of the SetPanelFrom methods runs first to store the item
 * name, card and mode. OK then merges the typed input with those defaults and opens
 * GamePointBuyPanelWithInfo, which records the details and closes this panel by its object name.
 * OK and Cancel do nothing while that confirmation panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPBuyInfoInput : MonoBehaviour {

    public GameObject warningPanel;
    private GameObject checkPanel;
    public InputField userName;
    public InputField userPhone;
    public InputField userEmail;
    public InputField userAddress;
    public Text userNameDefault;
    public Text userPhoneDefault;
    public Text userEmailDefault;
    public Text userAddressDefault;
    private GameObject waringPanel;

    // should be set when SetPanel
    private string itemName;
    private EItemConfig item;
    private GameObject card;
    private string mode; // GP or SP or item

    void OnEnable () {
        // Other panels look this object up with GameObject.Find by this exact name, so renaming it
        // stops them from closing it.
        this.name = "GPBuyInfoInput";
        IsPanelsOnBoard.gpBuyInfoInput = true;
        // A new warning panel is created on every enable, parented to this panel.
        Instantiate(warningPanel, this.transform,false);
        // A saved field that is null leaves its default text as authored in the prefab.
        if(MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog != null){
                if(MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerName != null )
                {
                    userNameDefault.text = MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerName;
                }
                if (MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerPhone != null)
                {
                    userPhoneDefault.text = MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerPhone;
                }
                if (MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerMail != null)
                {
                    userEmailDefault.text = MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerMail;
                }
                if (MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerAddress != null)
                {
                    userAddressDefault.text = MainDatabase.getInstance().getEPlayerInfoLogController().EPlayerInfoLog.PlayerAddress;
                }
        }
    }

    void OnDisable () {
        IsPanelsOnBoard.gpBuyInfoInput = false;
    }

    public void SetPanelFromGP(string itemName, GameObject card) {
        this.itemName = itemName;
        this.card = card;
        this.mode = "GP";
    }

    /// <summary>
    /// SP mode sets no card, so card keeps the value from an earlier call, or null on a fresh
    /// panel.
    /// </summary>
    public void SetPanelFromSP(string itemName) {
        this.itemName = itemName;
        this.mode = "SP";
    }

    public void SetPanelFromItem(string itemName, GameObject card){
        this.itemName = itemName;
        this.card = card;
        this.mode = "item";
    }

    public void OK (){
        // While the flag is raised, a second confirmation panel cannot be stacked on top of the
        // open one.
        if( !IsPanelsOnBoard.gamePointBuyPanelWithInfo){
            string userName;
            // An empty input falls back to the default text, so a player who leaves every field
            // blank submits the saved details unchanged.
            if (this.userName.text == string.Empty)
            {
                userName = userNameDefault.text;
            }
            else
            {
                userName = this.userName.text;
            }

            string userPhone;
            if (this.userPhone.text == string.Empty)
            {
                userPhone = userPhoneDefault.text;
            }
            else
            {
                userPhone = this.userPhone.text;
            }

            string userEmail;
            if (this.userEmail.text == string.Empty)
            {
                userEmail = userEmailDefault.text;
            }
            else
            {
                userEmail = this.userEmail.text;
            }
            string userAddress;
            if (this.userAddress.text == string.Empty)
            {
                userAddress = userAddressDefault.text;
            }
            else
            {
                userAddress = this.userAddress.text;
            }
                // The confirmation panel is parented here and receives the merged values plus the
                // stored item name, card and mode.
                GameObject buyGPWithInfo = Instantiate(Resources.Load<GameObject>("Prefabs/common/GamePoint/GamePointBuyPanelWithInfo"), this.transform,false);
                buyGPWithInfo.GetComponent<GamePointBuyPanelWithInfo>().SetPanel(itemName, userName, userPhone, userEmail, userAddress, card, mode);
        
        }
    }

    public void Cancel(){
        if( !IsPanelsOnBoard.gamePointBuyPanelWithInfo ){
            this.GetComponent<ItemPanelAnimetion> ().Close ();
        }
    }
}
