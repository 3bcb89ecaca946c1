/*
 * Turns a tap on one radar crystal into its reward. Every frame the first touch is raycast, and
 * when the hit object's name matches this crystal's crystal_mode, an active and untouched crystal
 * runs checkAction. Players with EPlayerIsNewer 0 are also held back by open panels and by the
 * shared CrystalFunction.isTouchingCrystal lock, which the coroutine started in Start clears.
 * checkAction picks an outcome by crystal type, then grants HP, and EXP unless EPlayerIsNewer is
 * 1. It finally marks the crystal touched.
 */
using UnityEngine;
using System;
using System.Collections;

public class CrystalModeScript : MonoBehaviour {
	

	public CrystalScript crystalScript;
    private float touchTime;
 
    /// <summary>
    /// A new crystal on the radar releases the touch lock that a creature crystal set before the
    /// summon scene.
    /// </summary>
    void Start () {
        StartCoroutine(touchingReset());
	}

	void Update () {
		onTouch ();
	}

	void onTouch(){
		// Polls every frame while a finger is down; hasTouched, set at the end of checkAction, is
		// what stops the same crystal firing again.
		if (Input.touchCount > 0) {
            if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0){
                if (crystalScript != null && !ButtonScript.IsPanelBlock() && !ButtonScript.IsMenuPanelBlock()) {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit)) {
                        // Matching is by object name, so every crystal whose crystal_mode object
                        // has the hit name reacts to the same touch.
                        if (hit.transform.gameObject.name == crystalScript.crystal_mode.name) {
                            Debug.LogError("hit.transform.gameObject.name = " + hit.transform.gameObject.name);
                            if (crystalScript.crystalObject.isActive && !crystalScript.crystalObject.hasTouched) {
                                if (!CrystalFunction.isTouchingCrystal) {
                                    try {
                                        if (crystalScript.crystalObject.eexister != string.Empty) {
                                            // Only crystals with an eexister id take the lock; it
                                            // stays set if checkAction throws, since the catch
                                            // just logs.
                                            CrystalFunction.isTouchingCrystal = true;
                                        }
                                        checkAction();
                                    } catch (Exception e) {
                                        Debug.LogError("no TouchingCrystal Exception = " + e.ToString());
                                    }
                                }
                            } else if (!crystalScript.crystalObject.isActive && !crystalScript.crystalObject.hasTouched) {
                                ToastScript.BuildToast("請先點選左上角守護者圖像將水晶喚醒", 2.0f);
                            }
                        }
                    }
                }
            }else{
                // This branch (EPlayerIsNewer not 0) skips the panel checks and the touch lock.
                if (Input.touchCount > 0) {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.transform.gameObject.name == crystalScript.crystal_mode.name)
                        {
                            if (crystalScript.crystalObject.isActive && !crystalScript.crystalObject.hasTouched)
                            {
                                checkAction();
                            }
                        }
                    }
                }
            }
		}
	}

    IEnumerator touchingReset(){
        yield return new WaitForSeconds(1.5f);
        CrystalFunction.isTouchingCrystal = false;
    }
	
	/// <summary>
	/// Branches are tried in order: surprise types first, then type / 1000, so a type of 2005 gives
	/// 2. An item count above EItemPackageSize or a null draw returns before HP, EXP and
	/// hasTouched, leaving the crystal tappable again.
	/// </summary>
	void checkAction(){
        SEControl.Play(Resources.Load<AudioClip>(SEControl.clickCrystalPath));
        int oldEGP = MainDatabase.getInstance().getEGamePoint().EGamePointTotal;
        if (CrystalConstant.isSurpriseCrystal (crystalScript.crystalObject.type)) {
            if(ItemPanel.CountItem()<= MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize){
                ESurpriseRewardConfig sr = Lottery.DrawLottery(MainDatabase.getInstance().getEPlayActionConfig().ESurpriseRewardRandomUse);
                if(sr!=null){
                    GameObject getItem = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemPanel"), GameObject.Find("Menu Canvas").transform, false);
                    getItem.GetComponent<GetItemPanel>().SetDrawItem(sr, crystalScript.crystalObject.eowner);
                }else{
                    ToastScript.BuildToast("抽獎失敗");
                    return;
                }
            }else{
                ToastScript.BuildToast("道具持有超過上限，請先整理道具或擴充背包");
                return;
            }
        } else
        if (crystalScript.crystalObject.type/1000 == 3) {
            try {
                if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0){
                    TargetCanvas.targetMAC = crystalScript.crystalObject.mac;
                    TargetCanvas.targetKey = crystalScript.crystalObject.eexister;
                    TargetCanvas.targetLevel = crystalScript.crystalObject.modelScale;
                    Debug.LogError("fromRadarToSummonScene1");
                    GameObject.Find("SceneControl").GetComponent<SceneControl>().fromRadarToSummonScene();
                }else{
                    TargetCanvas.targetKey = crystalScript.crystalObject.eexister;
                    TargetCanvas.targetLevel = crystalScript.crystalObject.modelScale;
                    GameObject.Find("GameControler").GetComponent<GameControler>().guideCanvas.GetComponent<GuideScript>().GoToPhase4();
                    Debug.LogError("fromRadarToSummonScene2");
                    GameObject.Find("SceneControl").GetComponent<SceneControl>().fromRadarToSummonScene();
                }
                
            } catch (Exception e) {
                Debug.LogError ("CrystalModeScript checkAction Target Exception : " + e.ToString ());
            }
		} else if (crystalScript.crystalObject.type/1000 == 2) {
            if(crystalScript.crystalObject.eitem!="EItem90001"){
                try {
                    if(ItemPanel.CountItem()<= MainDatabase.getInstance().getEPlayerCondition().EItemPackageSize){

                        // Only the last key of the draw's content is used; with empty content the
                        // default item stays.
                        ESurpriseRewardConfig sr = Lottery.DrawLottery("ESurpriseRewardRandom000004");

                        string eitem = "EItem90001";

                        foreach (DictionaryEntry dic in sr.ESurpriseRewardContent)
                        {
                            eitem = dic.Key.ToString();
                        }
                        GameControler.GetItem(eitem, 1);
                        GameObject getItemCard = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemCard"), GameObject.Find("GetItemArea").transform, false);
                        getItemCard.GetComponent<GetItemCard>().SetCard(eitem);

                        // GP is granted on top of the item, with a second card shown for it.
                        GameControler.GainGp(MainDatabase.getInstance().getEGamePointConfig().ECrystalTouch);

                        GameObject getGPCard = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/common/GetItemCard"), GameObject.Find("GetItemArea").transform, false);
                        getGPCard.GetComponent<GetItemCard>().SetCard("EItem20000");
                    }else{
                        ToastScript.BuildToast("道具持有超過上限，請先整理道具或擴充背包");
                        return;
                    }
                    
                } catch (Exception e) {
                    Debug.LogError ("CrystalModeScript checkAction Item Exception : " + e.ToString ());
                }
            }else{
                // This case only logs, yet HP, EXP and hasTouched still follow below.
                Debug.LogError ("CrystalModeScript checkAction Item Error with surprise");
            }
		} else if (crystalScript.crystalObject.type/1000 == 4) {

			// Type group 4 raises the mini-game flag and then uses the same scene change as type
			// 3.
			MiniGame.isMiniGameOn = true;
			GameObject.Find ("SceneControl").GetComponent<SceneControl> ().fromRadarToSummonScene ();
			
		}
		int getHP = MainDatabase.getInstance().getEPlayActionConfig().CrystalGetHP;
		// Matching the guardian's SummonAttribute gives 1.5 times the HP, truncated by the int
		// cast: 5 becomes 7.
		if(crystalScript.crystalObject.attri == Guardian.guardian.SummonAttribute){
			GameControler.GainHp((int)(getHP*1.5f));
		}else{
			GameControler.GainHp(getHP);
		}

        // EXP is withheld only when EPlayerIsNewer is exactly 1.
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer != 1){
            int getExp = MainDatabase.getInstance().getEPlayActionConfig().CrystalGetEXP;
            GameControler.GainExp(getExp);
        }

		crystalScript.crystalObject.hasTouched = true;
	}
}
