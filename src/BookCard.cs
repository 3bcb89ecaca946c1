/*
 * Renders one collection-book card for an exister key and opens that exister's detail panel when
 * clicked. SetCard stores the key and config, loads the summon sprite from Resources and writes a
 * number taken from the key. It then switches the image, mask, number and button according to the
 * found state. OnClick reuses the stored key and config, so SetCard must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookCard : MonoBehaviour
{
    public Image existerImage;
    public Image existerMask;
    public Text number;
    private string key;
    private EExisterConfig config;
    
    public void SetCard(string key, int state)
    {
        this.key = key;
        config = MainDatabase.getInstance().getExisterConfig(key);
        existerImage.sprite = Resources.Load<Sprite>(config.SummonImage);
        // Characters 8 and 9 of the key go on the first line and everything from index 10 goes on
        // the second, so "abcdefgh0512" shows "05" then "12". Keys shorter than 10 characters make
        // Substring throw.
        number.text = key.Substring(8,2) + "\n";
        number.text += key.Substring(10);

        var button = GetComponent<Button>();
        // States are outside the card until the exister is got. Only then does the number hide and
        // the button become clickable.
        switch (state) {
            // 卡牌外 - 沒找到
            case EExisterInfo.EXISTER_NO_FOUND:
                existerImage.enabled = false;
                existerMask.enabled = false;
                number.enabled = true;
                button.interactable = false;
                break;
            // 卡牌外 - 找到未更新
            case EExisterInfo.EXISTER_FOUND_NO_GOT:
                existerImage.enabled = true;
                existerMask.enabled = true;
                number.enabled = true;
                button.interactable = false;
                break;
            // 卡牌內 - 找到已更新
            case EExisterInfo.EXISTER_GOT:
                existerImage.enabled = true;
                existerMask.enabled = false;
                number.enabled = false;
                button.interactable = true;
                break;
            // 卡牌內 - 找過轉換為新卡
            case EExisterInfo.EXISTER_NO_ONE:
                existerImage.enabled = true;
                existerMask.enabled = false;
                // Only this state changes the colour, to 25% alpha, and the other states never
                // reset it.
                existerImage.color = new Color(1f, 1f, 1f , 0.25f);
                number.enabled = false;
                button.interactable = true;
                break;
            // Unknown states leave every component as it was.
            default:
                break;
        }
    }

    public void OnClick() {
        GameObject obj = Instantiate(
            Resources.Load<GameObject>("Prefabs/common/Book/CharacterInfo_Background"), 
            GameObject.Find("Menu Canvas").GetComponent<Transform>(), 
            false);
        // The new panel is parented under Menu Canvas, with false keeping it in that canvas's
        // layout.
        obj.GetComponent<CharacterInfo>().SetCharacterInfoPanel(key, config);
    }
}
