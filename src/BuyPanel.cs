/*
 * Runs the purchase dialog for one store entry. SetBuyItemPanel loads its title, description and
 * unit price. The plus and minus buttons, hold-to-repeat and typed input keep the quantity between
 * 1 and 99, and the total is shown as price times quantity. OK checks the crystal-coin balance and
 * passes the quantity to the matching StoreItemCard. Closing plays the disappear clip, and Update
 * destroys the panel and clears its flag once that clip ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPanel : MonoBehaviour
{
    public Text title;
    public Text description;
    public InputField amountText;
    public Button plus;
    public Button minus;
    public Image coinImage;
    public Text coinText;
    public Button ok;
    public Button cancel;

    private string itemID;
    private string itemName;
    private int price;
    private Animation anime;

    private int amount = 1;
    private int amountMax = 99;

    private Button clickedButton;
    private bool isButtonPressed;
    private float pressTime;
    private string buttonName = "none";
    private EStoreConfig storeConfig;

    private void OnEnable()
    {
        // Renamed so that ButtonScript's Escape handler finds it as BuyItem; the flag makes
        // IsPanelBlock refuse other buttons while it is open.
        gameObject.name = "BuyItem";
        IsPanelsOnBoard.buyPanel = true;
        anime = GetComponent<Animation>();
    }

    public void SetBuyItemPanel(string key)
    {
        itemID = key;
        // The key must exist in the store table. As itemID, it must also be the name of the
        // StoreItemCard object that OK looks up.
        storeConfig = (EStoreConfig)MainDatabase.getInstance().getEStoreTable()[key];

        itemName = storeConfig.E_Description;
        title.text = itemName;
        description.text = MainDatabase.getInstance().getEItemConfig(storeConfig.E_Target).A_IT_Description;
        price = storeConfig.E_Cost;
        coinText.text = price.ToString();

        UpdateAmount();
    }

    void Update()
    {
        // While + or - is held, the quantity steps when more than 0.05 s has passed, at most once
        // per frame. A one-second hold adds roughly 20, capped at 99.
        if (isButtonPressed && Time.time - pressTime > 0.05f) {

            pressTime = Time.time;

            if (buttonName == "+")
            {
                Plus();
            }
            else if (buttonName == "-")
            {
                Minus();
            }
        }

        // Destruction waits for the disappear clip to finish, so the closing animation is shown in
        // full.
        if (anime.clip.name == "ItemPanelDisappear" && !anime.isPlaying) {
            IsPanelsOnBoard.buyPanel = false;
            Destroy(this.gameObject);
        }
    }

    public void UpdateAmount()
    {
        // Clamps to 1..99 and shows the total; for example, price 30 with amount 5 displays 150.
        amount = Mathf.Clamp(amount, 1, amountMax);
        amountText.text = amount.ToString();
        coinText.text = (price * amount).ToString();
    }
    public void UpdateAmountByInput() {
        int input;
        // Non-numeric text keeps the previous amount; 0 becomes 1 and 250 becomes 99.
        if (!int.TryParse(amountText.text, out input)) {
            input = amount;
        }
        amount = Mathf.Clamp(input, 1, amountMax);
        UpdateAmount();
    }
    public void Plus()
    {
        amount++;
        UpdateAmount();
    }
    public void Minus()
    {
        amount--;
        if (amount == 0) {
            amount = 1;
        }
        UpdateAmount();
    }
    public void ButtonPressed(string button)
    {
        isButtonPressed = true;
        buttonName = button;
        pressTime = Time.time;
    }
    public void ButtonRelease()
    {
        isButtonPressed = false;
        buttonName = "none";
    }

    public void OK()
    {              
        // A total equal to the balance is allowed; only a larger one is refused with a
        // not-enough-coins toast.
        if (price * amount > MainDatabase.getInstance().getECrystalWallet().ECrystalCoin)
        {
            print("晶幣不足無法購買");
            ToastScript.BuildToast("晶幣不足無法購買");
        }
        else
        {
            ToastScript.BuildToast("購買成功");
            // The purchase itself is carried out by the store card found by itemID.
            GameObject.Find(itemID).GetComponent<StoreItemCard>().BuyItem(amount);
            ClosePanel();
        }  
    }
    public void Cancel()
    {
        ClosePanel(); 
    }

    public void onButtonClick(Button button)
    {
        clickedButton = button;
        // Enlarges the clicked button to 1.2 times its size; ScaleRecover restores it 0.1 s later.
        clickedButton.transform.localScale = new Vector3(1.2f, 1.2f);
        Invoke("ScaleRecover", 0.1f);
    }
    private void ScaleRecover()
    {
        clickedButton.transform.localScale = new Vector3(1.0f, 1.0f);
    }

    public void ClosePanel() {
        // Clears the store's selection flag and starts the disappear clip; Update finishes the
        // close.
        StorePanel.isItemStoreSelected = false;
        anime.clip = anime.GetClip("ItemPanelDisappear");
        anime.Play();
    }
}
