/*
 * Starts or stops the AudioSource on the GameObject named BGM, following the EBGMSound setting.
 * SetBGM is registered with the play-setting controller on enable, and Update also runs it once as
 * soon as the database is ready.
 */
using UnityEngine;
using System;
public class BgmController : MonoBehaviour
{
    private bool startCheck = false;
    private static Action bc;

    void OnEnable(){
        MainDatabase.getInstance().getEPlaySettingController().registerBGMUpdateUI(SetBGM);
    }

    void Update() {
        if (!startCheck && MainDatabase.getInstance().isReady()) {
            startCheck = true;
            SetBGM();
        }
    }

    public static void SetBGM() {
        if (MainDatabase.getInstance().isReady()) {
            if (MainDatabase.getInstance().getEPlaySetting().EBGMSound == 1) {
                // Play is called only when the source is idle, so repeated calls do not restart
                // the track.
                if (!GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying) {
                    GameObject.Find("BGM").GetComponent<AudioSource>().Play();
                }
            } else {
                GameObject.Find("BGM").GetComponent<AudioSource>().Stop();
            }
        }
    }
}
