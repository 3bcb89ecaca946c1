/*
 * Builds a timed text toast from a prefab under a canvas, and the toast destroys itself after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastScript : MonoBehaviour
{
    /// <summary>
    /// Shared by every toast: each BuildToast sets it before Instantiate so the new toast's
    /// OnEnable reads the delay meant for it.
    /// </summary>
    public static float disapperTime = 1f;
    private void OnEnable()
    {
        Invoke("Disapper", disapperTime);
    }
    private void Disapper()
    {
        Destroy(this.gameObject);
    }
    public static void BuildToast(string msg)
    {
        // The one-argument form resets the delay to 1 second so an earlier longer delay does not
        // carry over.
        disapperTime = 1f;
        GameObject toast = Instantiate(Resources.Load<GameObject>("Prefabs/common/Toast"), GameObject.Find("Menu Canvas").transform, false);
        Text text = toast.GetComponentInChildren<Text>();
        text.text = msg;
    }
    public static void BuildToast(string msg, float time)
    {
        disapperTime = time;
        GameObject toast = Instantiate(Resources.Load<GameObject>("Prefabs/common/Toast"), GameObject.Find("Menu Canvas").transform, false);
        Text text = toast.GetComponentInChildren<Text>();
        text.text = msg;
    }
    public static void BuildToast(string msg, float time, GameObject parent)
    {
        disapperTime = time;
        GameObject toast = Instantiate(Resources.Load<GameObject>("Prefabs/common/Toast"), parent.transform, false);
        Text text = toast.GetComponentInChildren<Text>();
        text.text = msg;
    }

}
