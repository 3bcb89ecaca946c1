/*
 * Shows a global or a local leaderboard as a list of ranking cards, switching tabs by recoloring
 * the two labels and toggling their child images. Each list is fetched from the server only the
 * first time its tab is opened: a UI callback is registered, the request is sent, and a 30-second
 * timer shows a no-result marker unless the callback arrives first and cancels it. Later clicks
 * reuse the stored list. Cards are rebuilt on every display, and the previous ones are destroyed
 * first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RankingPanel : MonoBehaviour
{
    public GameObject content;
    public GameObject noResult;
    public GameObject globalRankingText;
    public GameObject localRankingText;

    private ArrayList globalRankingList;
    private ArrayList localRankingList;
    /// <summary>
    /// Holds the cards instantiated so far, so CleanRankingList can destroy them before a new list
    /// is drawn.
    /// </summary>
    private ArrayList RankingCardList = new ArrayList();

    private void OnEnable() {
        this.gameObject.name = "RankingPanel";
        // Marks the panel as open in the static tracker; OnDisable clears the flag.
        IsPanelsOnBoard.rankingPanel = true;
        OnGlobalRankingClick();
    }
    public void OnGlobalRankingClick() {
        globalRankingText.GetComponent<Text>().color = new Color32(0, 0, 0, 255);
        globalRankingText.GetComponentInChildren<Image>().enabled = true;

        localRankingText.GetComponent<Text>().color = new Color32(153, 153, 153, 255);
        localRankingText.GetComponentInChildren<Image>().enabled = false;

        if(globalRankingList != null){
            ShowGlobalRanking();
        } else {
            MainDatabase.getInstance().getELeaderboardGlobalCollection().registerUpdateUI(GetGlobalRanking);
            MainDatabase.getInstance().getELeaderboardGlobalCollection().inquireLeaderboardGlobalFromServer();
            Invoke("ShowNoResult", 30);
        }
    }
    public void OnLocalRankingClick() {
        globalRankingText.GetComponent<Text>().color = new Color32(153, 153, 153, 255);
        globalRankingText.GetComponentInChildren<Image>().enabled = false;

        localRankingText.GetComponent<Text>().color = new Color32(0, 0, 0, 255);
        localRankingText.GetComponentInChildren<Image>().enabled = true;

        if(localRankingList != null){
            ShowLocalRanking();
        } else {
            MainDatabase.getInstance().getELeaderboardLocalCollection().registerUpdateUI(GetLocalRanking);
            // The local request is scoped by the location group string from GPSUtility.
            MainDatabase.getInstance().getELeaderboardLocalCollection().inquireLeaderboardLocalFromServer(GPSUtility.getLocationGroupString());
            Invoke("ShowNoResult", 30);
        }
    }

    private void GetGlobalRanking(){
        globalRankingList = MainDatabase.getInstance().getELeaderboardGlobalCollection().getLeaderBoardArrayList();
        // Cancels the pending no-result timer; it is cancelled by method name, so a timer started
        // by either tab is stopped.
        CancelInvoke("ShowNoResult");
        ShowGlobalRanking();
    }
    private void GetLocalRanking(){
        localRankingList = MainDatabase.getInstance().getELeaderboardLocalCollection().getLeaderBoardArrayList();
        CancelInvoke("ShowNoResult");
        ShowLocalRanking();
    }

    private void ShowGlobalRanking(){
        CleanRankingList();
        for(int i=0; i<globalRankingList.Count; i++){
            ELeaderboardGlobalContent data = (ELeaderboardGlobalContent)globalRankingList[i];
            // With worldPositionStays set to false, the prefab's local transform is kept relative
            // to content.
            GameObject card = Instantiate(Resources.Load<GameObject>("Prefabs/common/Ranking/RankingCard"), content.transform, false);
            // Rank is the one-based list position, so the first entry shows 1; the score is cast
            // to int for display.
            card.GetComponent<RankingCard>().SetCard(i+1, data.ENickName, (int)data.EScore);
            RankingCardList.Add(card);
        }
    }
    private void ShowLocalRanking(){
        CleanRankingList();
        for(int i=0; i<localRankingList.Count; i++){
            ELeaderboardLocalContent data = (ELeaderboardLocalContent)localRankingList[i];
            GameObject card = Instantiate(Resources.Load<GameObject>("Prefabs/common/Ranking/RankingCard"), content.transform, false);
            card.GetComponent<RankingCard>().SetCard(i+1, data.ENickName, (int)data.EScore);
            RankingCardList.Add(card);
        }
    }

    private void CleanRankingList(){
        if(RankingCardList != null){
            foreach(GameObject item in RankingCardList){
                Destroy(item);
            }
            RankingCardList.Clear();
        }
    }

    private void ShowNoResult(){
        noResult.SetActive(true);
    }

    private void OnDisable() {
        IsPanelsOnBoard.rankingPanel = false;
    }
}
