/*
 * Builds and maintains the set of crystals shown on the radar map. A repeating timer gathers
 * nearby GPS world crystals into a candidate table, and WiFi scan results fill a second table. On
 * the next Update after the timer flags a refresh, updateCrystalListAll rebuilds crystalObjectList
 * from random placeholders overwritten by those candidates. crystal_deal then syncs the static
 * crystalScriptList of spawned CrystalScript instances to that list by index. Static state (the
 * script list, the refresh lock, the touch flag, the sonar and energy objects) is shared with
 * other scripts and survives this component being disabled and re-enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalFunction : MonoBehaviour
{

    private Android_Import Android_Import;
	
    /// <summary>
    /// Kept across re-enables: OnEnable reapplies it to the scanner objects, though a restore pass
    /// then hides the sonar anyway.
    /// </summary>
    public static bool sonar_visible = true;
	public ArrayList crystalObjectList;
	/// <summary>
	/// Static, so spawned crystals outlive this component; it stays null until OnEnable,
	/// crystal_deal or update_Crystal_Patern creates it, and OnEnable uses that null to tell a
	/// first start from a restore.
	/// </summary>
	public static ArrayList crystalScriptList;
	
	/// <summary>
	/// Prefab that crystal_deal clones for each crystal object beyond the current script count.
	/// </summary>
	public CrystalScript instance;
	/// <summary>
	/// Set by autoAddCrystal; Update consumes it with a full rebuild.
	/// </summary>
	public bool needToRefresh;
    /// <summary>
    /// Static gate shared by every instance: while set, autoAddCrystal only logs and Update leaves
    /// needToRefresh pending.
    /// </summary>
    private static bool isRefreshLocked = false;

    public GameObject radar_Map;

    public static GameObject sonar_crystal;
    public static GameObject sonar_map;
    private static GameObject radar_Energy;

    public static bool visible_radar_Energy = false;
    /// <summary>
    /// Held in radians: OnEnable converts it with Rad2Deg before rotating the map.
    /// </summary>
    public static float radar_Map_Rotation_Z;

    /// <summary>
    /// autoCheckRefresh clears it when the radar runs out of crystal scripts.
    /// </summary>
    public static bool isActive;
    /// <summary>
    /// Eexister ids already placed, one list per source; isInAnyAlreadyAddEExister checks both, so
    /// an id held in either list is not placed again.
    /// </summary>
    ArrayList alreadyAddEExisterInWiFi = new ArrayList();
    ArrayList alreadyAddEExisterInGPS = new ArrayList();

	/// <summary>
	/// Candidate world crystals keyed by mac; each table's fill skips keys already in the other, so
	/// a mac is never a candidate in both at once.
	/// </summary>
	Hashtable needToAddWorldCrystalInGPS = new Hashtable();
	Hashtable needToAddWorldCrystalInWiFi = new Hashtable();
	
	/// <summary>
	/// Starts as VIEW_CRYSTAL_NORMAL; the four constants below are its values.
	/// </summary>
	public static int view_Crystal_Type = VIEW_CRYSTAL_NORMAL;
	public const int VIEW_CRYSTAL_NORMAL = 1;
	public const int VIEW_CRYSTAL_ENERGY = 2;
    public const int VIEW_CRYSTAL_EITEM = 3;
    public const int VIEW_CRYSTAL_EEXISTER = 4;

	/// <summary>
	/// Touch lock set by CrystalModeScript when a crystal with an eexister id is tapped, and
	/// cleared 1.5 seconds after any CrystalModeScript starts.
	/// </summary>
	public static bool isTouchingCrystal;

	/// <summary>
	/// Replaces the whole list with one eexister crystal with scale 10 and index 6; crystal_deal
	/// then reuses script 0 for it and destroys the rest, so 5 existing scripts leave 1. The type
	/// index 10 + SummonAttribute - 1 equals the 9 + attribute used for world crystals, so
	/// attribute 2 picks CRYSTAL_MODE_GROUP[11].
	/// </summary>
	public void trainCrystal(string id){
		crystalObjectList = new ArrayList();
		
		CrystalObject co = new CrystalObject();
		
		EExisterConfig eec = MainDatabase.getInstance().getExisterConfig(id);
		co.eexister = id;
		co.type = CrystalConstant.CRYSTAL_MODE_GROUP [10 + eec.SummonAttribute - 1];
		co.modelScale=10;
		co.index = 6;

		crystalObjectList.Add(co);
		
		crystal_deal();
	}
	
	/// <summary>
	/// The scanner objects must be found first, since visibleSonar and invisibleSonar both
	/// dereference them.
	/// </summary>
	void OnEnable(){
        sonar_map = GameObject.Find("Sonar Map Scanner");
        sonar_crystal =  GameObject.Find("Sonar Crystal Scanner");
        if(sonar_visible){
            visibleSonar();
        }else{
            invisibleSonar();
        }
        BgmController.SetBGM();
        Android_Import.getInstance ().startWiFiFunction ();

        Android_Import.getInstance ().inRadarScene ();


		// A null static list means a first start; otherwise the previous crystals are rebuilt from
		// their scripts, the sonar is hidden and the map's saved Z rotation is reapplied.
		if (crystalScriptList == null) {
			crystalObjectList = new ArrayList();
			crystalScriptList = new ArrayList();
		}else{
            invisibleSonar();
            resumeCrystalObjectList();
            radar_Map.transform.Rotate(radar_Map.transform.rotation.x, 0, radar_Map_Rotation_Z * Mathf.Rad2Deg);
            crystal_deal();
        }

        // The IsInvoking guard keeps a single schedule: first run immediately, then every 12
        // seconds until OnDisable cancels it.
        if(!IsInvoking("autoAddCrystal")){
            InvokeRepeating("autoAddCrystal", 0.0f, 12.0f);
        }
    }

    /// <summary>
    /// Refreshes only the GPS candidates and raises the flag; the visible list itself is rebuilt by
    /// the next Update.
    /// </summary>
    public void autoAddCrystal(){
        if(!isRefreshLocked){
            updateCrystalListByGPS();
            needToRefresh = true;
        }
        else{
            Debug.LogError("isRefreshLocked AutoAddCrystal");
        }
    }

    void OnDisable(){
        CancelInvoke("autoAddCrystal");
    }

	/// <summary>
	/// Ignored unless EPlayerIsNewer is 0. It refreshes only the WiFi candidate table and does not
	/// set needToRefresh, so the results appear at the next timer-driven rebuild.
	/// </summary>
	void receiveWiFiObjectArrayList(string message){
        if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer==0){
            WiFi_API.getInstance().receiveWiFiObjectArrayList(message);
            updateCrystalList(WiFi_API.getInstance().getVisibleWiFiObjectList());
        }
	}

    public static void visibleSonar(){
        sonar_visible = true;
        sonar_crystal.GetComponent<WaveConotrolScript>().setVisible();
        sonar_map.GetComponent<WaveConotrolScript>().setVisible();
    }

    public static void invisibleSonar(){
        sonar_visible=false;
        sonar_crystal.GetComponent<WaveConotrolScript>().setInvisible();
        sonar_map.GetComponent<WaveConotrolScript>().setInvisible();
    }

    /// <summary>
    /// Refresh waits for the database and is blocked for new players and while locked;
    /// needToRefresh is dropped when the database is not ready.
    /// </summary>
    void Update(){
        if(MainDatabase.getInstance().isReady()){
            if(MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0){
                if(needToRefresh) {
                    if(!isRefreshLocked){
                        updateCrystalListAll();
                        crystal_deal();
                        needToRefresh = false;
                    }
                }
            }
        }else{
            needToRefresh=false;
        }

        // Runs every frame, whatever the database or refresh state.
        CrystalerControl cControler = new CrystalerControl();
        cControler.getDayOfWeekAttri();
    }

    /// <summary>
    /// Acts only once no crystal scripts remain: shows the radar energy object and the sonar, lifts
    /// the refresh lock, clears isActive and plays the refresh sound. Expects crystalScriptList to
    /// exist already.
    /// </summary>
    public static void autoCheckRefresh(){
        if (crystalScriptList.Count == 0)
		{
			view_Radar_Energy(true);
			
            visibleSonar();

			view_Radar_Particle(false);
            unlockRefresh();
            isActive = false;
            SEControl.Play(Resources.Load<AudioClip>(SEControl.refreshCrystalPath));
		}
    }

    private bool isInAnyAlreadyAddEExister(string EExisterID){
        if(alreadyAddEExisterInGPS.Contains(EExisterID) || 
            alreadyAddEExisterInWiFi.Contains(EExisterID)){
            return true;
        }
        return false;
    }

    private bool isInAnyAlreadyAddWorldCrystal(string mac){
        if(needToAddWorldCrystalInGPS.ContainsKey(mac) ||
            needToAddWorldCrystalInWiFi.ContainsKey(mac)){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares upper-cased text, so "aa" and "AA" count as the same mac; every entry's mac must be
    /// non-null.
    /// </summary>
    private bool crystalObjectListContainMac(string mac){
        for(int i=0;i<crystalObjectList.Count;i++){
            CrystalObject co = (CrystalObject)crystalObjectList[i];
            if(co.mac.ToUpper().Equals(mac.ToUpper())){
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Rebuilds the list in three passes. It first adds VISIBLE_CRYSTAL_MAX_SIZE placeholders with
	/// random type and scale. GPS candidates, then WiFi candidates, each overwrite the first slot
	/// whose eexister and eitem are both empty, and addRandomCrystaler runs last. With 5 slots and
	/// 2 GPS item candidates, slots 0 and 1 become items and slots 2 to 4 stay placeholders.
	/// Candidates beyond the free slots are dropped, and the list length never changes here.
	/// </summary>
	private void updateCrystalListAll()
	{
        crystalObjectList.Clear();

        for(int i = 0;i < UserConstant.VISIBLE_CRYSTAL_MAX_SIZE;i++){
            CrystalObject co = new CrystalObject();
            // Integer Range(0, 5) excludes 5, so types come from entries 0 to 4; the scale below
            // likewise ranges 5 to 8.
            co.type =  CrystalConstant.CRYSTAL_MODE_GROUP [UnityEngine.Random.Range(0, 5)];
            // Placeholder macs are the slot numbers as text, so a candidate key equal to one of
            // them is skipped by crystalObjectListContainMac.
            co.mac = Convert.ToString(i);
            co.name = Convert.ToString(i);
            co.modelScale = UnityEngine.Random.Range(5,9);
            co.index = i;
            crystalObjectList.Add(co);
        }

        IDictionaryEnumerator enumerator = needToAddWorldCrystalInGPS.GetEnumerator();
        while (enumerator.MoveNext()){
            string key = enumerator.Key.ToString();

            // A key already in the list is skipped; the other entries are still added.
            if(crystalObjectListContainMac(key)){
                continue;
            }
            WorldCrystal world = (WorldCrystal)needToAddWorldCrystalInGPS[key];

            for(int i=0;i<crystalObjectList.Count;i++){
                CrystalObject c = (CrystalObject)crystalObjectList[i];

                // Only a placeholder slot is taken, and the search ends at the first one either
                // way.
                if(c.eexister==string.Empty && c.eitem==string.Empty){
                    if(world.EExisterID!=string.Empty){
                        // An eexister id already placed from either source leaves the slot a
                        // placeholder; the break still ends the search, so that candidate is
                        // dropped.
                        if(!isInAnyAlreadyAddEExister(world.EExisterID)){
                            alreadyAddEExisterInGPS.Add(world.EExisterID);
                            // world.EMode lands in the modelScale argument, and the type index is
                            // 9 + attribute, so attribute 3 gives entry 12.
                            crystalObjectList[i] = new CrystalObject(world.EOwnerID,key,key,world.ECrystalAttribute,
                                                                    CrystalConstant.CRYSTAL_MODE_GROUP [9 + world.ECrystalAttribute],
                                                                    world.EMode,
                                                                    false,
                                                                    i,
                                                                    world.EExisterID,
                                                                    string.Empty);
                        }
                        break;
                    }
                    else if(world.EItemID!=string.Empty){
                        if (world.EItemID == "EItem90001")
                        {
                            crystalObjectList[i] = new CrystalObject(world.EOwnerID, key, key, world.ECrystalAttribute,
                                                                  CrystalConstant.CRYSTAL_MODE_GROUP[15],
                                                                  world.EMode,
                                                                  false,
                                                                  i,
                                                                  string.Empty,
                                                                  world.EItemID);
                        }
                        else
                        {
                            // Range(1, 6) yields 1 to 5, so other items use entries 5 to 9;
                            // EItem90001 always uses entry 15.
                            crystalObjectList[i] = new CrystalObject(world.EOwnerID, key, key, world.ECrystalAttribute,
                                                                  CrystalConstant.CRYSTAL_MODE_GROUP[4 + UnityEngine.Random.Range(1, 6)],
                                                                  world.EMode,
                                                                  false,
                                                                  i,
                                                                  string.Empty,
                                                                  world.EItemID);
                        }
                        break;
                    }
                }
            }
		}
			
		// Same placement as the GPS pass; because it runs second, GPS candidates get the earlier
		// slots.
		IDictionaryEnumerator enumeratorWiFi = needToAddWorldCrystalInWiFi.GetEnumerator();
		while (enumeratorWiFi.MoveNext()){
			string key = enumeratorWiFi.Key.ToString();
			if(crystalObjectListContainMac(key)){
                continue;
            }
			WorldCrystal world = (WorldCrystal)needToAddWorldCrystalInWiFi[key];
			
			for(int i=0;i<crystalObjectList.Count;i++){
				CrystalObject c = (CrystalObject)crystalObjectList[i];
				
				if(c.eexister==string.Empty && c.eitem==string.Empty){
					if(world.EExisterID!=string.Empty){
						if(!isInAnyAlreadyAddEExister(world.EExisterID)){
							Debug.LogError("WiFi Add EExisterID = " + world.EExisterID + " for "
                                    + key);
							alreadyAddEExisterInGPS.Add(world.EExisterID);
							crystalObjectList[i] = new CrystalObject(world.EOwnerID,key,key,world.ECrystalAttribute,
							                                         CrystalConstant.CRYSTAL_MODE_GROUP [9 + world.ECrystalAttribute],
							                                         world.EMode,
							                                         false,
							                                         i,
							                                         world.EExisterID,
							                                         string.Empty);
						}
						break;
					}
					else if(world.EItemID!=string.Empty){
                        Debug.LogError("WiFi Add EItemID = " + world.EItemID + " for "
                                    + key);
                        if (world.EItemID == "EItem90001")
                        {
                            crystalObjectList[i] = new CrystalObject(world.EOwnerID, key, key, world.ECrystalAttribute,
                                                                      CrystalConstant.CRYSTAL_MODE_GROUP[15],
                                                                      world.EMode,
                                                                      false,
                                                                      i,
                                                                      string.Empty,
                                                                      world.EItemID);
                        }
                        else
                        {
                            crystalObjectList[i] = new CrystalObject(world.EOwnerID, key, key, world.ECrystalAttribute,
                                                                  CrystalConstant.CRYSTAL_MODE_GROUP[4 + UnityEngine.Random.Range(1, 6)],
                                                                  world.EMode,
                                                                  false,
                                                                  i,
                                                                  string.Empty,
                                                                  world.EItemID);
                        }
                        break;
					}
				}
			}
		}
		
        // Runs on the finished list, after every candidate is placed.
        addRandomCrystaler();
	}

    /// <summary>
    /// Resets the GPS tables and keeps each active world crystal within 0.1 of the player that
    /// carries an eexister or eitem id and is not already a WiFi candidate. ELat and ELng go
    /// through double.Parse, which throws on text it cannot read and ends the pass early.
    /// </summary>
    public void updateCrystalListByGPS(){
        Hashtable worldCrystalGPS = MainDatabase.getInstance().getWorldCrystalGPSTableConfig().getAllWorldCrystalGPS();
        needToAddWorldCrystalInGPS.Clear();
        alreadyAddEExisterInGPS.Clear();
        IDictionaryEnumerator enumerator = worldCrystalGPS.GetEnumerator();

        while (enumerator.MoveNext()){
            string key = enumerator.Key.ToString();

            if(!isInAnyAlreadyAddWorldCrystal(key)){
                WorldCrystal world = (WorldCrystal)worldCrystalGPS[key];

                if(world.isActive()){
                    double distance = CoordinateUtility.GetDistance_Google(GameManager.player_lat,
                                                            GameManager.player_lng, 
                                                            double.Parse(world.ELat), 
                                                            double.Parse(world.ELng));

                    if(distance<=0.1){
                        if(world.EExisterID!=string.Empty || world.EItemID!=string.Empty){
                            // Nearer means larger: distance runs from 0 to 0.1, so EMode runs from
                            // 10 to 0. For example 0.035 gives 3.5, which Convert.ToInt32 rounds
                            // to even 4, making EMode 6.
                            world.EMode = 10 - Convert.ToInt32(distance * 100);
                            needToAddWorldCrystalInGPS.Add(key,world);
                        }
                    }
                }else{
                    Debug.LogError("worldCrystalGPS no-active = " + key);
                }
            }
        }
	}

	/// <summary>
	/// Rebuilds the WiFi candidate table from a scan. A mac is kept only if it is registered as a
	/// world crystal and not already a GPS candidate or seen earlier in this scan. The table stops
	/// growing at VISIBLE_CRYSTAL_MAX_SIZE entries.
	/// </summary>
	private void updateCrystalList(List<WiFiObject> WiFiObjectArrayList)
	{
        Debug.LogError("updateCrystalListWiFi = " + WiFiObjectArrayList.Count);

        alreadyAddEExisterInWiFi.Clear();
        needToAddWorldCrystalInWiFi.Clear();
		
		for(int i=0;i<WiFiObjectArrayList.Count;i++){
			WiFiObject wifi = WiFiObjectArrayList[i];
			string mac = wifi.mac;
			
            if(MainDatabase.getInstance().getWorldCrystalTableConfig().hasCrystalRegister(mac) && 
                needToAddWorldCrystalInWiFi.Count<UserConstant.VISIBLE_CRYSTAL_MAX_SIZE && 
                !isInAnyAlreadyAddWorldCrystal(mac)){

                WorldCrystal wc = MainDatabase.getInstance().getWorldCrystalTableConfig().getWorldCrystal(mac);

                // The signal level becomes the crystal's modelScale once it is placed.
                wc.EMode = wifi.signal_Level;
				needToAddWorldCrystalInWiFi.Add(mac,wc);

                Debug.LogError("WorldCrystalWiFi = " + mac + " : mode = " + wc.EMode);
			}
		}
	}
	
	private bool uniqueEExister(string eexisterID){
		return true;
	}
	
	/// <summary>
	/// Passes the list itself, so whatever CrystalerControl changes is what crystal_deal spawns.
	/// </summary>
	private void addRandomCrystaler(){
        new CrystalerControl().addRandomCrystaler(crystalObjectList);
	}
	
	/// <summary>
	/// Linear search; true when index appears anywhere in the list.
	/// </summary>
	private bool hasCrystalObjectIndex(List<int> alreadyInListIndex, int index){
		for(int i=0;i<alreadyInListIndex.Count;i++){
			if(alreadyInListIndex[i] == index)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Pairs scripts and objects by position. A missing script is cloned from instance under
	/// radar_Map and set at its start position. An existing script gets the new object and a new
	/// target position, and scripts past the object count are destroyed. With 3 objects and 5
	/// scripts, scripts 0 to 2 are reused and 4, then 3, destroyed; with 5 objects and 3 scripts, 2
	/// are cloned.
	/// </summary>
	public void crystal_deal()
	{
		int count = 0;
		
		if(crystalScriptList == null){
			crystalScriptList = new ArrayList();
		}
		
		count = crystalObjectList.Count;

		for (int i = 0; i < count; i++)
		{
			if(i>=crystalScriptList.Count)
			{
				CrystalScript cs = UnityEngine.Object.Instantiate(instance);
                cs.transform.parent = radar_Map.transform;

				cs.setCrystalObject ((CrystalObject)crystalObjectList [i]);
				cs.initialCrystalCurrentPosition();

				crystalScriptList.Add(cs);
                // Fresh crystals for players with EPlayerIsNewer 1 sit at local z -5.
                if (MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer==1){
                    cs.transform.localPosition = new Vector3(cs.transform.localPosition.x,cs.transform.localPosition.y,-5f);
                }
			}
			else
			{
				((CrystalScript)crystalScriptList[i]).setCrystalObject((CrystalObject)crystalObjectList[i]);
				((CrystalScript)crystalScriptList[i]).calCrystalTargetPosition();
			}
		}
		
		count = crystalScriptList.Count;
		
		// Walking backward keeps RemoveAt from shifting entries not yet visited.
		for (int i = count - 1; i >= 0; i--)
		{
			if(i>=crystalObjectList.Count)
			{
				((CrystalScript)crystalScriptList[i]).destroy();
				crystalScriptList.RemoveAt(i);
			}
		}

		update_Crystal_Patern();
	}

	private void update_Crystal_Patern()
	{
		if(crystalScriptList != null){
			for (int i = 0; i < crystalScriptList.Count; i++)
			{
				((CrystalScript)crystalScriptList[i]).updateCrystalMode();
				((CrystalScript)crystalScriptList[i]).crystal_Wall_Deal();
			}
		}else{
			crystalScriptList = new ArrayList();
		}
	}
	
	/// <summary>
	/// Recovers the objects from the surviving scripts, then empties the script list so
	/// crystal_deal clones a fresh script for each. If the database is not ready or the player is
	/// new, the object list stays empty. Expects crystalScriptList to be non-null.
	/// </summary>
	private void resumeCrystalObjectList(){
		crystalObjectList = new ArrayList();
       if (MainDatabase.getInstance().isReady() && MainDatabase.getInstance().getEPlayerInfo().EPlayerIsNewer == 0 && crystalScriptList!=null){
			for(int i=0; i<crystalScriptList.Count; i++)
				crystalObjectList.Add(((CrystalScript)crystalScriptList[i]).getCrystalObject());
		}
		crystalScriptList.Clear();
	}
	
	/// <summary>
	/// Does nothing when the list is null or empty.
	/// </summary>
	public static void activeAllCrystal(){
        if(crystalScriptList!=null && crystalScriptList.Count>0){
            for(int i=0;i<crystalScriptList.Count;i++){
                CrystalScript cs = (CrystalScript)crystalScriptList[i];
                cs.activeCrystal();
                cs.crystal_Wall_Deal();
                cs.crystal_Appear();
            }
        }
    }

    /// <summary>
    /// Destroys each script's crystal; the list itself keeps its entries.
    /// </summary>
    public static void clearAllCrystalScript(){
        if(crystalScriptList!=null && crystalScriptList.Count>0){
            for(int i=0;i<crystalScriptList.Count;i++){
                CrystalScript cs = (CrystalScript)crystalScriptList[i];
                cs.destroy();
            }
        }
    }

    public static void lockRefresh(){
        isRefreshLocked = true;
    }

    public static void unlockRefresh(){
        isRefreshLocked = false;
    }

    public static void view_Radar_Particle(bool visible)
    {
    }
	
	/// <summary>
	/// Showing creates at most one energy object under Main Camera at a fixed local offset, and
	/// hiding destroys it; Unity's null check on a destroyed object lets the next show create it
	/// again.
	/// </summary>
	public static void view_Radar_Energy(bool visible)
	{
		if (visible) {
			if (radar_Energy == null) {
				radar_Energy = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/Radar/Radar Energy"));
				radar_Energy.transform.parent = GameObject.Find ("Main Camera").transform;				
				radar_Energy.transform.localPosition = new Vector3 (0, -4.05f, 8.89f);
			}
		} else {
			if (radar_Energy != null)
			UnityEngine.Object.Destroy(radar_Energy);
		}
	}
}
