/*
 * Runs the panel shown when no unlock charges are left. It flags itself as open in
 * IsPanelsOnBoard, offers a rewarded Unity Ads video that refills charges to the maximum, and
 * links to the item panel. The watch button stays disabled during a cooldown computed from the
 * database time and counted down once a second with Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UnlockEmptyPanel : MonoBehaviour {
	public Button viewAdButton;
	public Text adText;
	public Text countdownText;
	private int adCountdown;


	void OnEnable () {
		gameObject.name = "UnlockEmptyPanel";
		IsPanelsOnBoard.unlockEmptyPanel = true;
		InitialAdCountdown();
	}

	void OnDisable () {
		IsPanelsOnBoard.unlockEmptyPanel = false;
		// CancelInvoke stops the countdown chain, and OnEnable recomputes it from the database
		// time, so reopening the panel shows the real remaining time.
		CancelInvoke();
	}

	public void OpenItemPanel(){
		gameObject.GetComponent<ItemPanelAnimetion>().Close();
		IsPanelsOnBoard.unlockEmptyPanel = false;
		GameObject.Find("MenuButton").GetComponent<ButtonScript>().OnItemButtonClick();
	}

	public void ViewAd(){
		ShowOptions option = new ShowOptions();
		option.resultCallback = AdCallBackhandler;
		if (Advertisement.IsReady()){
			Advertisement.Show("rewardedVideo", option);
		}else{
			ToastScript.BuildToast("廣告尚未準備好or已達到單日觀看上限");
		}
	}

	public void OK(){
		gameObject.GetComponent<ItemPanelAnimetion>().Close();
	}

	private void AdCallBackhandler(ShowResult result){
		switch (result){
		case ShowResult.Finished:
			MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes;
			MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockTimes(MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes);
			MainDatabase.getInstance().getEADInfoController().update_EADClick_RadarUnlockCountImplement();
			gameObject.GetComponent<ItemPanelAnimetion>().Close();
			break;

		case ShowResult.Failed:
			ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");
			break;

		// This branch also covers ShowResult.Skipped, so a skipped video grants nothing.
		default:
			ToastScript.BuildToast("下載廣告失敗，請確認網路連線狀態");
			break;
		}
	}

	private void InitialAdCountdown(){
		double dbTime = DatabaseUtility.getUpateTime();
		double intervalTime = MainDatabase.getInstance().getEPlayActionConfig().AD_RadarUnlockIntervalTime;
		double setupTime = MainDatabase.getInstance().getEADInfoController().EADInfo.EADClick_RadarUnlockTimeI;

		// The remaining cooldown is the last watch time plus the interval minus now. Example: a
		// watch at 1000, an interval of 600 and a current time of 1300 give 300 s, so the button
		// stays disabled.
		adCountdown = (int)(setupTime - (dbTime - intervalTime));
		if(adCountdown <= 0){
			SetViewAdButton(true);
		}else{
			SetViewAdButton(false);
		}
	}


	private void SetViewAdButton(bool isOn){
		if(isOn){
			viewAdButton.interactable = true;
			adText.color = new Color(1,1,1,1);
			countdownText.enabled = false;
		}else{
			viewAdButton.interactable = false;
			adText.color = new Color(1,1,1,0.2f);
			countdownText.enabled = true;
			// Because it is invoked with no delay, the first tick decrements at once: 300 becomes
			// 299 and the text shows 4:59.
			Invoke("Countdown1sec",0);
		}
	}

	private void Countdown1sec(){
		adCountdown--;
		if(adCountdown <= 0){
			SetViewAdButton(true);
		}else{
			string countdown_min = (adCountdown / 60).ToString();
			string countdown_sec = (adCountdown % 60).ToString("00");
			countdownText.text = countdown_min + ":" + countdown_sec;
			Invoke("Countdown1sec",1);
		}
	}



}
