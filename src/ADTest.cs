/*
 * Downloads an image from a fixed URL into a UI Image and shows a rewarded video ad, reporting the
 * ad result through toasts. LoadImage starts the ShowPic coroutine, which waits for the request to
 * finish before building a sprite. ShowAd attaches AdCallBackhandler as the result callback before
 * the ad is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class ADTest : MonoBehaviour
{
    public Image image;
    private string gameID = "YOUR_UNITY_ADS_GAME_ID";
    private string url="https://images.example/media/sample.jpg";
    public void LoadImage ()
    {
        StartCoroutine (ShowPic ());
    }
    System.Collections.IEnumerator ShowPic(){
        WWW webPic = new WWW(url);
        yield return webPic;
        
        Texture2D texture = webPic.texture;
        
        // The rect covers the whole texture and the pivot is centred, so a 512x256 download
        // becomes a sprite from Rect(0,0,512,256).
        image.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
        image.SetNativeSize();
    }
    public void ShowAd ()
    {
        ShowOptions options=new ShowOptions();
        options.resultCallback=AdCallBackhandler;
        // When no ad is ready, only the toast appears and AdCallBackhandler is not called.
        if (Advertisement.IsReady ()) {
            Advertisement.Show( "rewardedVideo",options);
        } else {
            ToastScript.BuildToast("廣告尚未準備好or已達到單日觀看上限");
        }
    }
    /// <summary>
    /// Maps each ShowResult to its own toast, with any other value falling to the default toast.
    /// </summary>
    void AdCallBackhandler(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
            ToastScript.BuildToast("finish");
			break;
		case ShowResult.Skipped:
            ToastScript.BuildToast("skip");
			break;
		case ShowResult.Failed:
            ToastScript.BuildToast("fail");
			break;
		default:
            ToastScript.BuildToast("default");
			break;
		}
	}
}
