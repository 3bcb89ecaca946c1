/*
 * Shows the wallet's coin count in a text field, drawn once when the database first reports ready
 * and again on each wallet update callback; clicking opens the store and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Coin : MonoBehaviour
{
    public Text coinText;

    private bool startCheck;

    void Start()
    {
        //當ECrystalWallet被更新時，執行一次DrawCoin
        MainDatabase.getInstance().getECrystalWalletController().registerUpdateUI(DrawCoin);
    }

    // Update is called once per frame
    void Update()
    {
        //檢查
        if (!startCheck && MainDatabase.getInstance().isReady())
        {
            // Set first so this ready check draws only once.
            startCheck = true;
            DrawCoin();
        }
    }

    //監聽伺服器資料更改並更新畫面
    private void DrawCoin()
    {
        coinText.text = MainDatabase.getInstance().getECrystalWallet().ECrystalCoin.ToString();
    }

    public void OnClick()
    {
        GameObject.Find("MenuButton").GetComponent<ButtonScript>().OnStoreButtonClick();
        GameObject.Find("SE").GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Music/SE/ButtonBig"));
    }
}
