using UnityEngine;

public class CameraRotate : MonoBehaviour
{
    public bool isAR;

    public void Initial()
    {
    }
}
