/*
 * Runs the first-play tutorial as a series of dialog phases kept in the static dialogPhase: intro
 * lines (1), guardian pick, name entry (2), a skip prompt (6), gameplay lines (3), summon lines in
 * SummonScene (4) and a closing line in RadarScene (5). ShowText types each line one character at
 * a time, and isTyping blocks new lines until it finishes. When a line ends, ShowText opens the
 * next step for the current phase. The static nextPhase flag lets Update start phase 4 or 5 only
 * once the matching scene is active. Each phase has its own counter that indexes its content array
 * and advances by one per line shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GuideScript : MonoBehaviour
{
    /// <summary>
    /// Each click on the dialog box shows the next entry, and the phase's counter records how many
    /// have been shown.
    /// </summary>
    private string[] phase1Content = new string[] {"遠古時期，人們與「存在」合作共榮萬物興盛，而現在人們活於「表世界，「存在」僅生活於「裡世界」無法互相感應。為了重回盛世，「存在」將與人們合作修補天柱地維，重現繁景。"
                                                  ,"現在，選擇一個「存在」做為你的守護者，祂將帶領你探索「裡世界」。"
                                                   };

    private string[] phase3Content = new string[] {"接著將介紹遊戲玩法。"
                                                  ,"「裡世界」中沉睡的水晶需透過守護者喚醒。點擊左上角的守護者喚醒水晶，接著觸碰甦醒的水晶召喚「存在」、補充「願力」，或是獲得遠古道具。"
                                                   };

    /// <summary>
    /// The empty last entry means that one more click types nothing, which brings phase4Count to
    /// Length and makes ShowText run the end-of-phase step; phase5Content ends the same way.
    /// </summary>
    private string[] phase4Content = new string[] {"點擊「存在」，在限時之內累積招喚能量至100%將祂召喚至「表世界」。"
                                                  ,"為「存在」累積召喚能量時將消耗「願力」。"
                                                  ,"守護者可透過消耗「魂能」使用特殊技能進行召喚輔助。"
                                                  ,"現在，來試試看召喚「存在」吧！"
                                                  ,""
                                                  };

    private string[] phase5Content = new string[] {"新手教學已經全部結束了，盡情享受奇幻行者的世界吧！"
                                                  ,""
                                                  };

    /// <summary>
    /// Starts true, so that with dialogPhase still 0 the first Update begins phase 1.
    /// </summary>
    public static bool nextPhase = true;

    /// <summary>
    /// An empty value means no guardian has been picked; OnConformClick refuses to go on until one
    /// has.
    /// </summary>
    private static string selectedGuardian = string.Empty;

    public Text dialogText;
    public GameObject guardians;
    public Image guideGuardian;
    public GameObject userNameSetting;
    public InputField inputField;
    public GameObject cover;
    public GameObject pointer;

    public GameObject dialogBox;
    /// <summary>
    /// Static like nextPhase, so its value survives scene loads while the tutorial moves between
    /// scenes.
    /// </summary>
    public static int dialogPhase;
    public Text nextText;
    public GameObject skipCorner;
    public GameObject selectRing;

    private string dialogString;
    private float typingPause;
    private bool isTyping;
    private int phase1Count;
    private int phase3Count;
    private int phase4Count;
    private int phase5Count;

    // Update is called once per frame
    void Update()
    {
        // go to next phase
        if (nextPhase) {
            // Clears nextPhase first so that this branch runs only once.
            if (dialogPhase == 0) {
                nextPhase = false;
                dialogPhase = 1;
                OnDialogBoxClick();
            }
            else if (dialogPhase == 4 && SceneManager.GetActiveScene().name == "SummonScene") {
                // Phase 4 waits for SummonScene and brings back the overlay that GoToPhase4 hid
                // before the scene change.
                nextPhase = false;
                cover.SetActive(true);
                dialogBox.SetActive(true);
                pointer.SetActive(true);
                guideGuardian.enabled = true;
                OnDialogBoxClick();

            }
            else if (dialogPhase == 5 && SceneManager.GetActiveScene().name == "RadarScene") {
                nextPhase = false;
                cover.SetActive(true);
                dialogBox.SetActive(true);
                guideGuardian.enabled = true;

                dialogText.text = string.Empty;
                // Unlike OnDialogBoxClick, this types the first closing line without checking
                // isTyping.
                dialogString = phase5Content[phase5Count];
                phase5Count++;
                StartCoroutine(ShowText());
                isTyping = true;
            }
        }
    }

    public void OnDialogBoxClick() {
        // The "next" hint stays hidden until ShowText finishes typing.
        nextText.enabled = false;
        // Clicks while typing, or after the phase's lines have run out, do nothing.
        if (dialogPhase == 1 && phase1Count < phase1Content.Length && isTyping == false) {
            dialogText.text = string.Empty;
            dialogString = phase1Content[phase1Count];
            phase1Count++;
            StartCoroutine(ShowText());
            isTyping = true;
        }
        else if (dialogPhase == 3 && phase3Count < phase3Content.Length && isTyping == false) {
            dialogText.text = string.Empty;
            dialogString = phase3Content[phase3Count];
            phase3Count++;
            StartCoroutine(ShowText());
            isTyping = true;
        }
        else if (dialogPhase == 4 && phase4Count < phase4Content.Length && isTyping == false) {
            dialogText.text = string.Empty;
            dialogString = phase4Content[phase4Count];
            phase4Count++;
            StartCoroutine(ShowText());
            isTyping = true;

            // The counter has already been incremented, so 1 means the first line is being shown;
            // each line moves the pointer to a new spot.
            if (phase4Count == 1) {
                pointer.transform.localPosition = new Vector3(0, 550, 0);
                pointer.transform.localEulerAngles = new Vector3(0, 0, -90);
            }
            else if (phase4Count == 2) {
                pointer.transform.localPosition = new Vector3(0, 650, 0);
                pointer.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
            else if (phase4Count == 3) {
                pointer.transform.localPosition = new Vector3(-380, 550, 0);
                pointer.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
        }
        else if (dialogPhase == 5 && phase5Count < phase5Content.Length && isTyping == false) {
            dialogText.text = string.Empty;
            dialogString = phase5Content[phase5Count];
            phase5Count++;
            StartCoroutine(ShowText());
            isTyping = true;
        }
    }

    /// <summary>
    /// Hides the overlay and raises nextPhase, so Update resumes phase 4 once SummonScene is
    /// active.
    /// </summary>
    public void GoToPhase4() {
        cover.SetActive(false);
        dialogBox.SetActive(false);
        pointer.SetActive(false);
        guideGuardian.enabled = false;
        dialogPhase = 4;
        nextPhase = true;
    }

    public void OnGuardianClick(GameObject go) {
        if (isTyping == false) {
            nextText.enabled = false;
            dialogText.text = string.Empty;
            // Keeps the object's name, which later serves as the guardian ID for the sprite path
            // and the database calls.
            selectedGuardian = go.name;

            //set corresponding text
            switch (selectedGuardian) {
                // A name not listed here leaves dialogString as it was, so the previous line is
                // typed again.
                case "EExister00001" :
                    dialogString = "你好，我是<聖>，很高興認識你。";
                    break;

                case "EExister00002" :
                    dialogString = "嗨嗨，我叫做<茜>，讓我們一起冒險吧。";
                    break;

                case "EExister00003" :
                    dialogString = "我...我的名字是<蝶舞>，我一定能幫上你的忙。";
                    break;

                case "EExister00004" :
                    dialogString = "初次見面，我是<景濂>，讓我為你盡一份力。";
                    break;

                case "EExister00005" :
                    dialogString = "你好，請稱呼我<雅克>，有什麼我能夠協助你的嗎？";
                    break;
            }

            selectRing.SetActive(true);
            selectRing.transform.position = go.transform.position;
            StartCoroutine(ShowText());
            isTyping = true;
        }
    }

    /// <summary>
    /// Needs a guardian to have been picked and typing to have finished. It saves the guardian, and
    /// the phase-2 line ends in ShowText opening name entry.
    /// </summary>
    public void OnConformClick() {
        if (selectedGuardian != string.Empty && isTyping == false) {
            dialogPhase = 2;
            GameObject.Find("Guardians").SetActive(false);
            guideGuardian.enabled = true;
            guideGuardian.sprite = Resources.Load<Sprite>("Pic/Character/" + selectedGuardian);
            MainDatabase.getInstance().getEPlayerConditionGuardianController().update_EGuardian(selectedGuardian);
            MainDatabase.getInstance().getEExisterGuardianCollection().implementAddEExisterIDCollection(selectedGuardian);
            // Clears Guardian.isGuardianSet right after the database update.
            Guardian.isGuardianSet = false;
            dialogText.text = string.Empty;
            dialogString = "首先，請問你叫什麼名字呢？";
            StartCoroutine(ShowText());
            isTyping = true;
        }
        else {
            ToastScript.BuildToast("請選擇一位守護者");
        }
    }

    public void OnInputNameConform() {
        // An empty name only shows a toast, and the player stays at name entry.
        if (inputField.text != string.Empty) {
            MainDatabase.getInstance().getEPlayerInfoController().update_ENickName(inputField.text);
            userNameSetting.SetActive(false);
            // Phase 6 makes ShowText show skipCorner when the greeting ends, offering GoToPhase3
            // or SkipGuide.
            dialogPhase = 6;
            dialogText.text = string.Empty;
            dialogString = "你好，" + MainDatabase.getInstance().getEPlayerInfo().ENickName + " \n是否要跳過新手教學？";
            StartCoroutine(ShowText());
            isTyping = true;
        }
        else if (inputField.text == string.Empty) {
            ToastScript.BuildToast("請輸入暱稱");
        }
    }

    public void GoToPhase3() {
        skipCorner.SetActive(false);
        dialogPhase = 3;
        OnDialogBoxClick();
    }

    public void SkipGuide() {
        skipCorner.SetActive(false);
        // Skipping still records the chosen guardian: the exister book count for that ID goes up
        // by one, then phase 5 starts through Update once RadarScene is active.
        GameControler.GetExist(selectedGuardian, 1);
        EExisterInfo existInfo = MainDatabase.getInstance().getEPlayerExisterBook()[selectedGuardian] as EExisterInfo;
        MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterBook(selectedGuardian, existInfo.EExisterCount + 1);
        dialogPhase = 5;
        nextPhase = true;
    }

    /// <summary>
    /// This overload has no parameter and is separate from OnGuardianClick(GameObject); it moves
    /// the pointer and types one line.
    /// </summary>
    public void OnGuardianClick() {
        pointer.transform.localPosition = new Vector3(0, 200, 0);
        pointer.transform.localEulerAngles = new Vector3(0, 0, -90);
        dialogText.text = string.Empty;
        dialogString = "點擊「存在」之靈的水晶，進入裡世界召喚「存在」。";
        StartCoroutine(ShowText());
        isTyping = true;
    }

    IEnumerator ShowText()
    {
        // Appends one character per wait of typingPause seconds, then the steps below run once the
        // line is complete.
        foreach (char letter in dialogString.ToCharArray()) {
            dialogText.text += letter;
            yield return new WaitForSeconds(typingPause);
        }
        isTyping = false;
        nextText.enabled = true;

        // Checks run on the counter after the last line, so the guardian choices appear only once
        // the final intro line has been typed.
        if (dialogPhase == 1 && phase1Count == phase1Content.Length) {
            guardians.SetActive(true);
        }
        else if (dialogPhase == 2) {
            // Keeps the "next" hint hidden, because name entry replaces clicking to advance.
            nextText.enabled = false;
            userNameSetting.SetActive(true);
        }
        else if (dialogPhase == 3 && phase3Count == phase3Content.Length) {
            cover.SetActive(false);
            pointer.transform.localPosition = new Vector3(-370, 550, 0);
            pointer.transform.localEulerAngles = new Vector3(0, 0, 90);
            pointer.SetActive(true);
            GameObject.Find("Radar").GetComponent<CrystalFunction>().trainCrystal(selectedGuardian);
            // Pushes the counter past Length so neither this branch nor OnDialogBoxClick runs
            // again for phase 3.
            phase3Count++;                             
        }
        else if (dialogPhase == 4 && phase4Count == phase4Content.Length) {
            cover.SetActive(false);
            dialogBox.SetActive(false);
            pointer.SetActive(false);
            guideGuardian.enabled = false;
            // Sets phase 5 but leaves nextPhase false, so Update does not start phase 5 until
            // nextPhase is set true again.
            dialogPhase = 5;
        }
        else if (dialogPhase == 5 && phase5Count == phase5Content.Length) {
            // Ends the tutorial: marks the player as no longer new, resets the crystals, hides
            // this object and clears GameControler.startCheck.
            MainDatabase.getInstance().getEPlayerInfoController().isNotNewPlayer();
            CrystalFunction.clearAllCrystalScript();
            CrystalFunction.autoCheckRefresh();
            this.gameObject.SetActive(false);
            GameControler.startCheck = false;
        }
        else if (dialogPhase == 6) {
            skipCorner.SetActive(true);
        }
    }
}
