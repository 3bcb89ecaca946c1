/*
 * Plays a random clip from the Animation component five seconds after the object is enabled, then
 * every fifteen seconds while the static play flag stays true; this only starts for players whose
 * newcomer flag is 0, and disabling cancels the pending call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetAnimation : MonoBehaviour
{
    void OnEnable()
    {
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0)
        {
            play = true;
            Invoke("RandomPlay", 5f);
        }
    }
    void OnDisable()
    {
        CancelInvoke();
    }

    public static bool play = true;

    void RandomPlay()
    {
        if (play)
        {
            Animation animation = GetComponent<Animation>();
            List<string> animationNameList = new List<string>();
            foreach (AnimationState state in animation)
            {
                animationNameList.Add(state.name);
            }
            // Random.Range with ints excludes the upper bound, so any clip index can be picked; at
            // least one clip is needed or the index is out of range.
            animation.Play(animationNameList[Random.Range(0,animationNameList.Count)]);
            Invoke("RandomPlay", 15f);
        }
    }
}
