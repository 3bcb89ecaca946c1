using UnityEngine;

public class CoverAnimation : MonoBehaviour
{
    private bool hasPlay = false;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        // Time.time counts from game start, so this check passes on every frame after 3.5 seconds,
        // not once.
        if (Time.time > 3.5f)
        {
        }
    }
}
