using UnityEngine;

public class RankingCard : MonoBehaviour
{
    public void SetCard(int rank, string nickName, int score)
    {
    }
}
