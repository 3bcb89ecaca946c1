/*
 * Runs a timed tap game. When the static flag is set before Start, it hides the normal targets and
 * spawns items around the origin on a random chain. It scores taps on those items by how fresh
 * they are and counts down in FixedUpdate until GameOver stops the spawning. Again restarts a
 * round, and OK adds the score to stored leaderboard totals and leaves the scene. Otherwise the
 * object switches itself off, so none of its update methods run.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame : MonoBehaviour
{
    /// <summary>
    /// Must be true when Start runs to enter the mini-game; Start resets it, so a later load falls
    /// back to normal mode unless it is set again.
    /// </summary>
    public static bool isMiniGameOn = false;
    public Text scoreText;
    public Text timerText;
    public GameObject gameOverText;
    public GameObject againButton;
    public GameObject lostItem;
    public GameObject targetParent;
    public GameObject MiniGameUI;

    private int score;
    public float leftTime = 30;
    private bool run = true;

    //創建物件座標
    private Vector3 lastLocation = new Vector3(0, 0, 0);

    // Start is called before the first frame update
    void Start()
    {
        //MiniGame Mode
        if (isMiniGameOn)
        {
            targetParent.SetActive(false);
            MiniGameUI.SetActive(true);
            Invoke("CreateItem", 0);
            isMiniGameOn = false;
        }
        else
        {
            targetParent.SetActive(true);
            MiniGameUI.SetActive(false);
            this.gameObject.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {
        //控制系統
        Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(pointer);
        // A held touch passes this check on every frame, but OnTouch disables the item's collider,
        // so the same item is not scored twice.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.name == "LostItem" && leftTime > 0)
                {
                    LostItem lostItem = hit.collider.GetComponent<LostItem>();
                    lostItem.OnTouch();
                    // Scores by remaining life: above 0.66 gives 5, above 0.33 gives 3, and
                    // anything lower gives 1.
                    if (lostItem.lifeCircle > 0.66f)
                    {
                        AddScore(5);
                        lostItem.ShowScore(5);
                    }
                    else if (lostItem.lifeCircle > 0.33f)
                    {
                        AddScore(3);
                        lostItem.ShowScore(3);
                    }
                    else
                    {
                        AddScore(1);
                        lostItem.ShowScore(1);
                    }
                }
            }
        }
    }

    //重複生成
    void CreateItem()
    {
        float distance = 0;
        bool pass = false;
        Vector3 randomLocation = new Vector3();
        // A point on a sphere of radius 4 to 6 is kept only if it lies 3 to 5 units from the
        // previous item and within 2 units of y = 0; otherwise a new point is drawn.
        while (!pass)
        {
            randomLocation = Random.onUnitSphere * Random.Range(4f, 6f);
            distance = Vector3.Distance(randomLocation, lastLocation);
            if (distance > 3 && distance < 5 && Mathf.Abs(randomLocation.y) < 2)
                pass = true;
        }
        GameObject thisLostItem = Instantiate(lostItem, transform, false);
        thisLostItem.transform.position = randomLocation;
        lastLocation = randomLocation;

        // Once run is false after game over, the chain ends here instead of rescheduling.
        if (run)
        {
            Invoke("CreateItem", Random.Range(0.5f, 1.5f));
        }
    }

    public void AddScore()
    {
        score++;
        scoreText.text = score.ToString();
    }
    public void AddScore(int add)
    {
        score += add;
        scoreText.text = score.ToString();
    }

    public void Again()
    {
        score = 0;
        scoreText.text = score.ToString();
        leftTime = 60;
        run = true;
        // A CreateItem still pending from the last round is dropped, so one chain spawns items.
        CancelInvoke("CreateItem");
        Invoke("CreateItem", 0);
        gameOverText.SetActive(false);
        againButton.SetActive(false);
    }

    public void OK()
    {

        // Each total is the stored score for that key plus this round's score. The local and group
        // totals are saved through the leaderboard controller, and the global and group totals
        // also go to the collection objects along with the player's details.
        long localTotal = MainDatabase.getInstance().getEPlayerLeaderboardController().getEPlayerLeaderboardScoreByLocation(GPSUtility.getLocationSingleString()) + score;
        long localGroupTotal = MainDatabase.getInstance().getEPlayerLeaderboardController().getEPlayerLeaderboardScoreByLocation(GPSUtility.getLocationGroupString()) + score;
        long globalTotal = MainDatabase.getInstance().getEPlayerLeaderboardController().getEPlayerLeaderboardScoreByGlobal() + score;
        MainDatabase.getInstance().getEPlayerLeaderboardController().saveEPlayerLeaderboardScore(GPSUtility.getLocationSingleString(), localTotal);
        MainDatabase.getInstance().getEPlayerLeaderboardController().saveEPlayerLeaderboardScore(GPSUtility.getLocationGroupString(), localGroupTotal);
        EPlayerInfo eplayerInfo = MainDatabase.getInstance().getEPlayerInfo();
        MainDatabase.getInstance().getELeaderboardGlobalCollection().saveGlobalScore(globalTotal, DatabaseUtility.getUpateTimeString(), eplayerInfo.EPlayerEmail, eplayerInfo.ELoginName, eplayerInfo.ENickName, eplayerInfo.EUID);
        MainDatabase.getInstance().getELeaderboardLocalCollection().saveLocalScore(GPSUtility.getLocationGroupString(), localGroupTotal, DatabaseUtility.getUpateTimeString(), eplayerInfo.EPlayerEmail, eplayerInfo.ELoginName, eplayerInfo.ENickName, eplayerInfo.EUID);


        GameObject.Find("SceneControl").GetComponent<SceneControl>().fromSummonToRadarScene();
    }

    private void FixedUpdate()
    {
        CountDown();
    }

    void CountDown()
    {
        if (run && leftTime > 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts down in
            // seconds; the text shows two decimals, e.g. 12.3456 becomes 12.35.
            leftTime -= Time.deltaTime;
            timerText.text = leftTime.ToString("0.00");
        }
        else if (run && leftTime <= 0)
        {
            // Clearing run makes both branches false afterwards, so GameOver fires once per round
            // until Again sets run back to true.
            run = false;
            GameOver();
        }
    }

    void GameOver()
    {
        gameOverText.GetComponent<Text>().text = "<size=150><color=#ff0000>Game Over</color></size>" +
            "\nscore: " + score;
        gameOverText.SetActive(true);
        againButton.SetActive(true);
    }
}
