public class Lottery
{
    public static ESurpriseRewardConfig DrawLottery(string randomTableID)
    {
        return null;
    }
}
