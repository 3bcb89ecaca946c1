/*
 * Drives the guardian button that wakes radar crystals, spending one stored unlock charge per wake
 * and refilling charges over time. When charges first fall below the maximum, Update credits the
 * charges earned since the stored update time. It then starts a one-second System.Timers.Timer
 * whose Countdown runs on a worker thread and grants one charge each cycle, with timerLock
 * guarding cdTime and the charges. DrawUnlock turns the charge count and cdTime into the fill of
 * unlockImage, and a self-rescheduling Invoke plays a hint animation while crystals are idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Timers;

public class GuardianUnlock : MonoBehaviour {

	private bool isUnlockFull = true;											//解除執行續無限執行
	public Image unlockImage;
	private int unlockHintAnimationLoopTime = 30;
	void Start () {
		Invoke("UnlockHintAnimation",unlockHintAnimationLoopTime);
	}
	
	void Update () {
		if(MainDatabase.getInstance().isReady()){
			// Countdown runs on the timer's thread; the lock keeps it from changing cdTime and the
			// charges while this frame does.
			lock(timerLock){
				UnlockFullCheck();
				DrawUnlock();
			}
		}
	}

	public void OnClick(){
		if(SceneManager.GetActiveScene().name == "RadarScene"){
			if(CrystalFunction.crystalScriptList.Count > 0){
				// A new player gets exactly one guided wake, which bypasses the panel-block
				// checks. Once isNewerClick is set, further clicks do nothing until EPlayerIsNewer
				// becomes 0.
				if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1 && !isNewerClick){
					UnlockCrystal();
					isNewerClick = true;
					GameObject.Find("GameControler").GetComponent<GameControler>().guideCanvas.GetComponent<GuideScript>().OnGuardianClick();
				}else if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0){
					if(!ButtonScript.IsMenuPanelBlock() && !ButtonScript.IsPanelBlock()){
						UnlockCrystal();
					}
				}else{}
			}else{
				ToastScript.BuildToast("沒有可喚醒的水晶",3);
			}
		}
	}

	public void ShowRefreshCheckPanel(){
		Instantiate(Resources.Load<GameObject>("Prefabs/common/CrystalRefreshPanel"),GameObject.Find("Menu Canvas").transform,false);
	}

	public void implementClearCrystal(){
		// Clearing comes first, so autoCheckRefresh runs against the cleared crystal list.
		CrystalFunction.clearAllCrystalScript();
		CrystalFunction.autoCheckRefresh();
	}

	private int recoveryCycle;													//每單位恢復回元的週期 (單位為秒)
	public int cdTime;															//上升幾次的計時 (單位為秒)
	private bool isTimerSet;													//設定用計時器
	private bool isNewerClick = false;
	private System.Timers.Timer timer;
	private object timerLock = new object();


	/*解除執行續檢查*/
	private void UnlockFullCheck(){
		int currentUnlock = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes;
		int maxUnlock = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes;
		// isUnlockFull starts true, so the first frame with charges below the maximum enters this
		// branch once. It can trigger again only after the charges have reached the maximum.
		if(currentUnlock < maxUnlock && this.isUnlockFull){
			this.isUnlockFull = false;
			recoveryCycle = MainDatabase.getInstance().getEPlayActionConfig().UnLockRCRate;
			RecoveryFirstTime();
		}
		if(currentUnlock >= maxUnlock && !this.isUnlockFull){
			this.isUnlockFull = true;
		}
	}

	/*第一次回復增加*/
	private void RecoveryFirstTime(){
		int diffTime = (int)(DatabaseUtility.getUpateTime() - MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockUpateTime);
		// Credits the charges earned since the stored update time, clamped to the number of
		// charges still missing. Example with a cycle of 900: a diffTime of 2000 gives addCount 2
		// and cdTime 900 - 200 = 700. A remainder of 899 would give cdTime 1, which is reset to a
		// full cycle.
		int addCount = Mathf.Clamp(diffTime / recoveryCycle,0,MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockMaxTimes - MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes);
		cdTime = recoveryCycle - (diffTime % recoveryCycle);
		if(cdTime <= 1){
			cdTime = recoveryCycle;
		}
		if(addCount > 0){
			GameControler.GainUnlock(addCount);
			MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockUpateTime();
		}
		// The timer is created only once per component; later calls reuse it and only reset cdTime
		// and credit charges.
		if(timer == null){
			timer = new System.Timers.Timer();
			timer.Enabled = true;
			timer.Interval = 1000;
			timer.Elapsed += new ElapsedEventHandler(Countdown);
			timer.Start();						
		}
	}

	/*達到週期恢復增加*/
	private void Recovery(){
		if(!this.isUnlockFull){
			cdTime = recoveryCycle;
			GameControler.GainUnlock(1);
			MainDatabase.getInstance().getEPlayerConditionUnlockController().update_ECrystalUnlockUpateTime();
		}
	}

	private void UnlockCrystal(){
		int unlockTimes = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes;			//獲取剩餘搜尋次數
		if(unlockTimes > 0){
			if(!CrystalFunction.isActive){
				SEControl.Play(Resources.Load<AudioClip>(SEControl.unlockCrystalPath));
				CrystalFunction.invisibleSonar();
				CrystalFunction.activeAllCrystal();
				CrystalFunction.view_Radar_Particle(true);
				CrystalFunction.lockRefresh();
				CrystalFunction.isActive = true;
				lock(timerLock){
					GameControler.UseUnlock(1);
				}
				// CancelInvoke stops every pending Invoke on this component, so the hint animation
				// is rescheduled to start 30 s after this wake.
				CancelInvoke();
				Invoke("UnlockHintAnimation",unlockHintAnimationLoopTime);
			}else{
				ShowRefreshCheckPanel();
			}
		}else if(unlockTimes == 0 && CrystalFunction.isActive){
			ShowRefreshCheckPanel();
		}else{
			Instantiate(Resources.Load<GameObject>("Prefabs/common/UnlockEmptyPanel"),GameObject.Find("Menu Canvas").transform,false);
		}
	}

	/*計時器*/
	private void Countdown(object source, ElapsedEventArgs e){
		lock(timerLock){
			if(!this.isUnlockFull){
				// When cdTime reaches 0, the next tick grants the charge, so Recovery fires one
				// tick after the countdown hits zero.
				if(cdTime > 0){ 
					cdTime = cdTime - 1;
				}else{
					Recovery();
				}
			}
		}
	}

	/*關閉計時器*/
	void CloseTimer(){
		if(timer != null){
			timer.Stop();
			timer.Dispose();
			timer = null;
		}
	}

	/// <summary>
	/// Stopping the timer here keeps Countdown from firing on its thread after the component is
	/// gone.
	/// </summary>
	void OnDestroy(){
		CloseTimer();
	}

	/*畫倒數圓形*/
	private void DrawUnlock(){
		//每單位圓餅 25%
		float unlockAmount = MainDatabase.getInstance().getEPlayerConditionUnlock().ECrystalUnlockTimes * 0.25f;
		float widthPercent = (900 - cdTime);
		// Each charge fills a quarter of the ring, and the running countdown adds a fraction of
		// the next quarter. Example: 2 charges and a cdTime of 450 give 0.5 + (450 / 900) * 0.25 =
		// 0.625.
		unlockAmount += ((widthPercent / 900) * 0.25f);
		unlockImage.fillAmount = unlockAmount;
	}

	private void UnlockHintAnimation(){
		if(!CrystalFunction.isActive){
			GetComponent<Animation>().Play();
		}
		Invoke("UnlockHintAnimation",unlockHintAnimationLoopTime);
	}
}
