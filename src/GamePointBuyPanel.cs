using UnityEngine;
using UnityEngine.UI;

public class GamePointBuyPanel : MonoBehaviour {

    public Text  title;
    private GameObject card;
    private Animation anime;

    void OnEnable () {
        // Renamed so other panels can reach this instance with
        // GameObject.Find("GamePointBuyPanel"), as GamePointPanel.OnDisable does.
        this.name = "GamePointBuyPanel";
        IsPanelsOnBoard.gamePointBuyPanel = true;
        anime = this.GetComponent<Animation> ();
    }

    private void OnDisable () {
        IsPanelsOnBoard.gamePointBuyPanel = false;
    }

    private void Update () {
        // The panel destroys itself only after the disappear clip set by ClosePanel has finished,
        // so the closing animation is always seen in full.
        if (anime.clip.name == "ItemPanelDisappear" && !anime.isPlaying) {
            IsPanelsOnBoard.gamePointBuyPanel = false;
            Destroy (this.gameObject);

        }
    }

    public void SetPanel(string itemName, GameObject card) {
        print(itemName+"   "+card.name);
        this.card = card;
        title.text = "確定兌換 \n" + itemName + "?";
    }

    /// <summary>
    /// Buy runs before the close animation starts, so the trade is granted even if the panel is
    /// closed early. A tap while the panel is already closing buys nothing.
    /// </summary>
    public void OK (){
        if (anime.clip.name == "ItemPanelDisappear") {
            return;
        }
        card.GetComponent<GamePointCard>().Buy();
        ClosePanel();
    }

    public void Cancel () {
        ClosePanel();
    }

    public void ClosePanel () {
        anime.clip = anime.GetClip ("ItemPanelDisappear");
        anime.Play ();
    }
}
