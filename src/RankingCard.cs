using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the ranking list: rank, nickname and score.
/// </summary>
public class RankingCard : MonoBehaviour
{
    public Text rankText;
    public Text nickNameText;
    public Text scoreText;

    public void SetCard(int rank, string nickName, int score)
    {
        rankText.text = rank.ToString();
        nickNameText.text = nickName;
        scoreText.text = score.ToString();
    }
}
