using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Runs the summon scene. Shared settings are static so other scripts can set them before the scene
/// loads.
/// </summary>
public class TargetCanvas : MonoBehaviour {

	public static string targetKey = "EExister00001";
	public static EExisterConfig target;
	public static string targetMAC;
	public static int targetLevel = 10;
	public static int summonCostHp = 50;
    public GameObject resultPanel;
	public Button targetButton;
	public GameObject timer;
	public AudioSource BGM;
	private int hpCost = 100;
	public GameObject comboImage;
	public GameObject targetObject;
	private float objectLvevl = 10;
	private int gainEnergyRatio = 100;
	private int extraHpCost = 0;
	private SummonProcess process;
	private bool isGainEnergyRatioChange = false;
	private bool isSummonSucess = false;
	public ParticleSystem particle;
	
	public bool playSucess = false;
	public bool playFail = false;
    void Start(){ 
        // SetBGM reads target, so SetTarget must run first.
        SetTarget();
        SetBGM();
    }

	private void SetTarget(){
		target = MainDatabase.getInstance().getExisterConfig(targetKey);
        targetButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(target.SummonImage);
		if(Resources.Load<GameObject>("Prefabs/Character/" + targetKey) != null){
			// When a character prefab exists, the button image is made almost fully transparent
			// (alpha 1 of 255) so the prefab shows. The button still takes taps.
			targetButton.GetComponent<Image>().color = new Color32(255 , 255 , 255 , 1);
			// The prefab is placed under the existing targetObject, and the field then points to
			// the new copy.
			targetObject = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Character/" + targetKey) , targetObject.transform , false);
		}else{
			targetButton.GetComponent<Image>().color = new Color32(255 , 255 , 255 , 255);
		}
		process = GetComponentInChildren<SummonProcess>();
		if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1){
			process.energyFull = 100;
			Timer.leftTime = 99;
		}else{
			process.energyFull = target.SummonCapacity;
			// Time limit is the target's SummonTime times Base_SummonTime, e.g. 3 × 20 = 60.
			Timer.leftTime = target.SummonTime * MainDatabase.getInstance().getEPlayActionConfig().Base_SummonTime;
		}
		if(target.SummonAttribute == Guardian.guardian.SummonAttribute){
			// A matching attribute gives 20% more energy per tap: 100 becomes 120.
			gainEnergyRatio += (int)(gainEnergyRatio * 0.2f);
		}else{
			gainEnergyRatio = 100;
		}

		hpCost = MainDatabase.getInstance().getEPlayActionConfig().SummonCostHP;
		

		EExisterInfo existerInfoVo = ((EExisterInfo) MainDatabase.getInstance().getEPlayerExisterBook ()[targetKey]);
		if(existerInfoVo.EExisterFoundStatus == EExisterInfo.EXISTER_NO_FOUND){
			MainDatabase.getInstance().getEPlayerExisterBookController().update_EExisterBook(targetKey , 0);
		}

		Run();
	}

	// Update is called once per frame
	void Update(){ 
		if(targetLevel != objectLvevl){
			DrawTargetLevel();
		}
		// The flags are set elsewhere and handled here once per frame. Each flag is cleared first,
		// so one set gives one call.
		if(this.playSucess){
			this.playSucess = false;
			this.SummonSuccess();
		}
		if(this.playFail){
			this.playFail = false;
			this.SummonFail();
		}
	}

    /**
     * 設定 BGM
     */
    public void SetBGM()
    {
		// Difficulty below 5 uses level 1, 5–6 level 2, 7–9 level 3, and 10 or more uses level 1
		// again.
		if(target.SummonDifficult < 5){
			this.BGM.clip = Resources.Load<AudioClip>("Music/BGM/BGM_SummonScene_Level1");
        }else if(target.SummonDifficult >= 5 && target.SummonDifficult < 7){
			this.BGM.clip = Resources.Load<AudioClip>("Music/BGM/BGM_SummonScene_Level2");
        }else if(target.SummonDifficult >= 7  && target.SummonDifficult < 10){
			this.BGM.clip = Resources.Load<AudioClip>("Music/BGM/BGM_SummonScene_Level3");
        }else{
			this.BGM.clip = Resources.Load<AudioClip>("Music/BGM/BGM_SummonScene_Level1");
		}

        BgmController.SetBGM();
    }

	public void DrawTargetLevel(){
		targetLevel = Mathf.Clamp(targetLevel, 1 ,10);
		// Snap to the goal once close, so Update stops calling this.
		if(Mathf.Abs(targetLevel - objectLvevl) < 0.0001f){
			objectLvevl = targetLevel;
        }else{
			// Eases 40% of the gap per frame, e.g. 10 toward 5 goes 8, then 6.8. Depth z = 10 +
			// (10 − level), so level 10 gives z 10 and level 1 gives z 19.
			objectLvevl = Mathf.Lerp(objectLvevl, targetLevel ,0.4f);
            this.gameObject.transform.position = new Vector3(0, 0, 10 + (10 - objectLvevl));
            SetSummonBar();
    	}

	}

	public void SetSummonBar(){
		// Above 6 uses bar 0, above 3 up to 6 uses bar 1, and 3 or below uses bar 2.
		if(objectLvevl > 6){
            NewSummonBar.DrawDifficulty(0);

		}else if(objectLvevl <= 6 && objectLvevl > 3){
            NewSummonBar.DrawDifficulty(1);

		}else if(objectLvevl <= 3){
            NewSummonBar.DrawDifficulty(2);

		}			
        else
        {
            NewSummonBar.DrawDifficulty(3);
        }
	}
	public void OnTargetTouched(){
		if(NewSummonBar.run){   
			// Cost is hpCost scaled by (100 + extraHpCost)%, never below 0. With hpCost 100, extra
			// 50 costs 150 and extra −200 costs 0.
			int cost = (int)(hpCost * Mathf.Clamp((100 + extraHpCost) * 0.01f , 0 , float.MaxValue));
			if(MainDatabase.getInstance().getEPlayerCondition().EHP >= cost){
				SEControl.Play(Resources.Load<AudioClip>(SEControl.clickSummonPath));
				// The pointer pauses for one second after a paid tap, then pointerRun restarts it
				// unless the summon has ended.
				NewSummonBar.run = false;
				StartCoroutine(pointerRun());

				GameControler.UseHp(cost);
				gameObject.GetComponentInChildren<ParticleSystem>().Play();
				string color = NewSummonBar.GetPointerColor();
				if(color == "SummonBarR"){

					comboImage.transform.eulerAngles = new Vector3(0 , 0 ,UnityEngine.Random.Range(-20f , 10f));
		
					comboImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/Summon Bar/Perfect_");
					comboImage.GetComponent<Animation>().Play();
					// Energy is the zone index times the ratio, truncated, e.g. 1.5 × 120 = 180.
					// The green zone adds energy with no combo image.
					process.GainEnergy((int)(MainDatabase.getInstance().getEPlayActionConfig().PointIndex_Red * gainEnergyRatio));
				}else if(color == "SummonBarO"){
					comboImage.transform.eulerAngles = new Vector3(0 , 0 ,UnityEngine.Random.Range(-20f , 10f));
					comboImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/Summon Bar/Great_");
					comboImage.GetComponent<Animation>().Play();
					process.GainEnergy((int)(MainDatabase.getInstance().getEPlayActionConfig().PointIndex_Orange * gainEnergyRatio));
				}else if(color == "SummonBarY"){
					comboImage.transform.eulerAngles = new Vector3(0 , 0 ,UnityEngine.Random.Range(-20f , 10f));
					comboImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/UI/Summon Bar/Good_");
					comboImage.GetComponent<Animation>().Play();
					process.GainEnergy((int)(MainDatabase.getInstance().getEPlayActionConfig().PointIndex_Yellow * gainEnergyRatio));
				}else if(color == "SummonBarG"){
					process.GainEnergy((int)(MainDatabase.getInstance().getEPlayActionConfig().PointIndex_Green * gainEnergyRatio));
				}
			}else{
				// New players short on HP get update_EHP(1000) instead of being blocked.
				if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 1){
					ToastScript.BuildToast("願力不夠了喔，因為是教學模式所以我幫你恢復吧");			
					MainDatabase.getInstance().getEPlayerConditionController().update_EHP(1000);
				}else{
					ToastScript.BuildToast("願力不足");					
				}
			}
			

			
		}else{
			
			// A tap while the pointer is paused only restarts it, at no cost, unless the summon has
			// ended.
			NewSummonBar.run = Timer.run;
		}
	}

	IEnumerator pointerRun(){
			yield return new WaitForSeconds(1);
			NewSummonBar.run = Timer.run;
	}

	public void GainEnergyBySkill(int energy){
		process.GainEnergy(energy);
	}

	/// <summary>
	/// Only one ratio change can be active at a time; returns false while one is pending. The
	/// revert sets the ratio to 100.
	/// </summary>
	public bool ChangeGainEnergyRatio(int ratio , int second){
		if(!isGainEnergyRatioChange){
			isGainEnergyRatioChange = true;
			gainEnergyRatio += ratio;
			Invoke("GainEnergyRatioRevert" , second);
			return true;	
		}
		return false;
	}

	private void GainEnergyRatioRevert(){
		gainEnergyRatio = 100;
		isGainEnergyRatioChange = false;
	}

	/// <summary>
	/// The new value replaces any earlier one and goes back to 0 after the given seconds.
	/// </summary>
	public bool setExtraHpCost(int extraCost , int second){
		extraHpCost = extraCost;
		Invoke("ExtraHpCostRevert" , second);
		return true;	
	}

	private void ExtraHpCostRevert(){
		extraHpCost = 0;
	}

	public void SummonSuccess(){
		Stop();
		particle.gameObject.SetActive(true);
		SEControl.Play(Resources.Load<AudioClip>("Music/SE/RefreshCrystal"));
		isSummonSucess = true;
		// ShowResult is called by name after 2 s, so renaming it breaks this.
		Invoke("ShowResult" , 2f);
	}
	/// <summary>
	/// On failure the result shows at once, with no delay.
	/// </summary>
	public void SummonFail(){
		Stop();
		ResultPanel resultPanel_r = resultPanel.GetComponent<ResultPanel>();
		resultPanel_r.SummonFail(targetKey);
		resultPanel.SetActive(true);
	}

	public void ShowResult(){
		if(isSummonSucess){
			resultPanel.GetComponent<ResultPanel>().SummonSucess(targetKey);
		}else{
			resultPanel.GetComponent<ResultPanel>().SummonFail(targetKey);
		}
		resultPanel.SetActive(true);
	}

	public void Run(){
		process.energyDecrease = true;
		NewSummonBar.run = true;
        Timer.run = true;
	}

	public void Stop(){
		process.energyDecrease = false;
		NewSummonBar.run = false;
        Timer.run = false;
	}

	private void receiveWiFiObjectArrayList(string message){
		WiFi_API.getInstance().receiveWiFiObjectArrayList(message);
		// Only non-new players have the level driven by Wi-Fi data.
		if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0){
			targetLevel = WiFi_API.getInstance().getSpecifyWiFiSingleLevel(targetMAC);
		}
	}
}
