using UnityEngine;

/// <summary>
/// On the game camera. In AR mode the camera turns with the device (the gyroscope), so the target
/// stays in place over the camera image; Initial() turns it back to facing straight ahead.
/// </summary>
public class CameraRotate : MonoBehaviour
{
    public bool isAR;

    void Start()
    {
        Input.gyro.enabled = true;
    }

    void Update()
    {
        if (isAR)
        {
            // The gyroscope's right-handed attitude, turned into Unity's left-handed space, with
            // the device held upright.
            Quaternion attitude = Input.gyro.attitude;
            transform.rotation = Quaternion.Euler(90, 0, 0) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
        }
    }

    public void Initial()
    {
        transform.rotation = Quaternion.identity;
    }
}
