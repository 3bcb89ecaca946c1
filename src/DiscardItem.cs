/*
 * Lets the player pick how many of an item to discard, from 0 up to amountMax, with plus and minus
 * buttons that repeat while held or with a typed number. OK hands the amount to the ItemScript on
 * the object named by itemID, refreshes the item panel's counts and starts the disappear
 * animation. Update destroys the panel only after that animation stops, and clears the shared
 * IsPanelsOnBoard flag at the same moment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DiscardItem : MonoBehaviour
{
    public Text title;
    public InputField amountText;
    public string itemID;
    public string itemName;
    public int amount;
    public int amountMax;
    public Button plusButton;
    public Button minusButton;

    private Animation anime;
    private Button clickedButton;
    private bool isButtonPressed;
    private float pressTime;
    private string buttonName = "none";

    void OnEnable()
    {
        gameObject.name = "DiscardItem";
        // The flag stays true for the panel's whole life and is cleared only in Update, when the
        // close animation has finished.
        IsPanelsOnBoard.discardItemPanel = true;
        // Each time the panel is enabled, the count restarts at 0 and the field is redrawn.
        amount = 0;
        UpdateAmount();
        anime = GetComponent<Animation>();
    }

    void Update()
    {
        //for button pressed continously
        if (isButtonPressed && (Time.time-pressTime)>0.05f)
        {
            // Resetting the start time gives at most one step per frame and one step per interval
            // longer than 0.05 s while the button is held.
            pressTime = Time.time;
            if (buttonName=="+")
            {
                Plus();
            }
            else if(buttonName=="-")
            {
                Minus();                
            }
        }

        // close panel
        if (anime.clip.name == "ItemPanelDisappear" && anime.isPlaying == false) {
            // Runs only after ClosePanel has swapped in the disappear clip and that clip has
            // stopped, so the object is destroyed after the animation, not in the middle of it.
            IsPanelsOnBoard.discardItemPanel = false;
            Destroy(gameObject);
        }
    }

    public void UpdateAmount()
    {
        // Every change passes through here, so amount stays within 0..amountMax and the field
        // always shows the clamped value.
        amount = Mathf.Clamp(amount, 0, amountMax);
        amountText.text = amount.ToString();
    }
    public void UpdateAmountByInput()
    {
        int inputAmount;
        // If parsing fails, inputAmount is left at 0, so empty or non-numeric text becomes 0; for
        // example "999" with amountMax 5 becomes 5.
        int.TryParse(amountText.text, out inputAmount);
        amount = Mathf.Clamp(inputAmount, 0, amountMax);
        UpdateAmount();
    }
    public void Plus()
    {
        amount+=1;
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
    public void Minus()
    {
        amount-=1;
        UpdateAmount();
    }

    public void OK()
    {
        // Needs an active object whose name equals itemID, and another named ItemPanel, for the
        // two lookups to succeed.
        ItemScript discardItem = GameObject.Find(itemID).GetComponent<ItemScript>();
        discardItem.DiscardItem(amount);               
        GameObject.Find("ItemPanel").GetComponentInChildren<ItemPanel>().DrawItemAmount();
        ClosePanel();
    }
    public void Cancel()
    {
        ClosePanel();
    }
    public void onButtonClick(Button button)
    {
        clickedButton = button;
        clickedButton.transform.localScale = new Vector3(1.2f, 1.2f);
        // The button grows to 1.2 times its size and is restored by name-based Invoke 0.1 s later.
        Invoke("ScaleRecover", 0.1f);
    }
    void ScaleRecover()
    {
        clickedButton.transform.localScale = new Vector3(1f, 1f);
    }
    public void ClosePanel()
    {        
        anime.clip = anime.GetClip("ItemPanelDisappear");
        anime.Play();
    }
}
