using System.Collections;
using UnityEngine;

public class Lottery
{
    /// <summary>
    /// Draws one of the picks "1".."n" of the random table and gives the surprise reward it names.
    /// An unknown table, or a pick naming no reward, gives null.
    /// </summary>
    public static ESurpriseRewardConfig DrawLottery(string randomTableID)
    {
        Hashtable randomTable = MainDatabase.getInstance().getESurpriseRewardRandomTableConfig().getESurpriseRewardRandomConfigHashtable(randomTableID);
        if (randomTable == null || randomTable.Count == 0)
            return null;

        int random = Random.Range(1, randomTable.Count + 1);
        string rewardID = MainDatabase.getInstance().getESurpriseRewardRandomTableConfig().getESurpriseRewardRandomIDConfigHashtableWithRandom(randomTableID, random);
        if (rewardID == null)
            return null;

        return MainDatabase.getInstance().getESurpriseRewardTableConfig().getESurpriseRewardObject(rewardID);
    }
}
