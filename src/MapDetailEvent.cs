using UnityEngine;

public class MapDetailEvent : MonoBehaviour
{
    public void destory()
    {
    }
}
