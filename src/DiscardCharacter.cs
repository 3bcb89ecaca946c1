/*
 * Popup for choosing how many copies of a character to convert into materials, kept between 0 and
 * the held count. Holding + or - repeats the step from Update, and OK passes the chosen amount to
 * the CharacterState panel found by name. Closing plays ItemPanelDisappear, after which Update
 * clears the discardCharacterPanel flag and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiscardCharacter : MonoBehaviour
{
    public Text title;

    public InputField amountText;

    public string characterID;
    public string characterName;
    public int amount;
    public int amountMax;

    EExisterConfig config;

    Animation anime;

    Button clickedButton;

    bool isButtonPressed = false;
    float pressTime = 0;
    string buttonName = "none";

    void OnEnable()
    {
        gameObject.name = "DiscardCharacter";

        IsPanelsOnBoard.discardCharacterPanel = true;

        anime = GetComponent<Animation>();
    }

    private void Update()
    {
        if (isButtonPressed)
        {
            // While a button is held, the step repeats each time more than 0.05 seconds have
            // passed, at most about 20 steps a second.
            if (Time.time - pressTime > 0.05f)
            {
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
        }

        if (anime.clip.name == "ItemPanelDisappear" && !anime.isPlaying)
        {
            IsPanelsOnBoard.discardCharacterPanel = false;
            Destroy(gameObject);
        }
    }

    public void SetDiscardPanel(string id, int totalAmount)
    {
        characterID = id;
        config = MainDatabase.getInstance().getExisterConfig(characterID);
        characterName = config.SummonName;
        title.text = "你要轉化 " + characterName + " 成進化素材嗎?";

        // The held count becomes the upper limit, and the selection starts at 0.
        amountMax = totalAmount;
        amount = 0;
        UpdateAmount();
    }

    public void UpdateAmount()
    {
        // Every change passes through this clamp, so Plus at the maximum or Minus at 0 has no
        // effect.
        amount = Mathf.Clamp(amount, 0, amountMax);
        amountText.text = amount.ToString();
    }

    public void UpdateAmountByInput()
    {
        int inputAmount;
        // Text that does not parse leaves 0, and an input of 12 with a maximum of 5 becomes 5.
        int.TryParse(amountText.text, out inputAmount);
        amount = Mathf.Clamp(inputAmount, 0, amountMax);
       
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
        GameObject.Find("CharacterState").GetComponent<CharacterState>().DiscardCharacter(amount);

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
        // Enlarges the pressed button to 1.2 and restores it 0.1 seconds later through Invoke by
        // method name.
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
