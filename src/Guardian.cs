using UnityEngine;

public class Guardian : MonoBehaviour
{
    public static EExisterConfig guardian;
    public static string guardianKey;
    public static bool isGuardianSet = false;
}
