using UnityEngine;

public class LoadingScript : MonoBehaviour
{
    public void setLoadingCompleteTrue()
    {
    }
}
