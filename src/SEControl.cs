/*
 * Plays sound effects through a shared AudioSource on the scene object named SE, and keeps the
 * Resources paths of the clips as static strings. The instance and static play methods play only
 * when the sound setting is 1, while PlayForLogin ignores the setting. OnEnable also enables or
 * disables this object's own AudioSource from that setting and subscribes to later changes.
 */
using UnityEngine;

public class SEControl : MonoBehaviour
{
    public static string buttonBigPath = "Music/SE/ButtonBig";
    public static string buttonSmallPath = "Music/SE/ButtonSmall";
    public static string clickCrystalPath = "Music/SE/ClickCrystal";
    public static string clickSummonPath = "Music/SE/ClickSummon";
    public static string levelUpPath = "Music/SE/LevelUp";
    public static string evolutionPath = "Music/SE/Evolution2";
    public static string recoveryPath = "Music/SE/Recovery";
    public static string refreshCrystalPath = "Music/SE/RefreshCrystal";
    public static string unlockCrystalPath = "Music/SE/UnlockCrystal";
    public static string useSkillPath = "Music/SE/UseSkill";

    public void PlaySE(AudioClip clip){
        if(MainDatabase.getInstance().getEPlaySetting().EAudioSound == 1){
            AudioSource audioSource = GameObject.Find("SE").GetComponent<AudioSource>();
            // A clip named Recovery that is still playing is not interrupted; in every other case
            // the clip is replaced and restarted.
            if(!(audioSource.isPlaying && audioSource.clip.name == "Recovery")){
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }
    public static void Play(AudioClip clip){
        if(MainDatabase.getInstance().getEPlaySetting().EAudioSound == 1){
            AudioSource audioSource = GameObject.Find("SE").GetComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Unlike Play, reads no setting from the database before playing.
    /// </summary>
    public static void PlayForLogin(AudioClip clip){
        AudioSource audioSource = GameObject.Find("SE").GetComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.Play();
    }
    void OnEnable () {
        // Skipped when coming from the login scene or before the database is ready, so the setting
        // is read and subscribed to only after loading.
        if(SceneControl.isFromScene != Scene.LoginScene && MainDatabase.getInstance().isReady()){
            SetSEEnable();
            MainDatabase.getInstance().getEPlaySettingController().registerSEUpdateUI(SetSEEnable);
        }
    }
    private void SetSEEnable(){
        if(MainDatabase.getInstance().getEPlaySetting().EAudioSound == 1){
            this.gameObject.GetComponent<AudioSource>().enabled = true;
        }else{
            this.gameObject.GetComponent<AudioSource>().enabled = false;
        }
    }
}
