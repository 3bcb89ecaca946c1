using UnityEngine;

public class ItemScript : MonoBehaviour
{
    public void DiscardItem(int amount)
    {
    }

    public void SetRecord(string name, string address, string phone, string email)
    {
    }
}
