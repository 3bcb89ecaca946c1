/*
 * Holds the crystal tuning values and turns an integer crystal mode code into a newly instantiated
 * crystal prefab loaded from Resources. getCrystalMode sends a known normal, item or exister code
 * to its own prefab. It sends any surprise code to getRandomSurprieCrystal and any unrecognised
 * code to getRandomCrystal. Both random pickers draw an index into CRYSTAL_MODE_GROUP, so they
 * depend on that array keeping its five-per-family order. getCrystalDistance maps a model scale
 * onto the span between the two map range fields.
 */
using UnityEngine;

public class CrystalConstant : MonoBehaviour {
	public const int RANGE_SIZE = 2;
 	public const int MAX_SIGNAL_LEVEL = 10;

 	public static float Crystal_MAP_Range_Max = 4.2f;
 	public static float Crystal_MAP_Range_Min = 1.5f; 
 	/// <summary>
 	/// Computed once when the class is initialised: 4.2 - 1.5 = 2.7. Assigning new values to the
 	/// max or min fields later does not recompute it, so getCrystalDistance keeps using 2.7.
 	/// </summary>
 	public static float Crystal_MAP_Range = Crystal_MAP_Range_Max - Crystal_MAP_Range_Min; 


	// 水晶步伐
	public const int MAX_POSITION_MOVE_STEP = 200;

	//CRYSTAL_MODE
	private const int CRYSTAL_MODE_Default = 1001;
	private const int CRYSTAL_MODE_NORMAL_001 = 1001;
	private const int CRYSTAL_MODE_NORMAL_002 = 1002;
	private const int CRYSTAL_MODE_NORMAL_003 = 1003;
	private const int CRYSTAL_MODE_NORMAL_004 = 1004;
	private const int CRYSTAL_MODE_NORMAL_005 = 1005;
	private const int CRYSTAL_MODE_EITEM_001 = 2001;
	private const int CRYSTAL_MODE_EITEM_002 = 2002;
	private const int CRYSTAL_MODE_EITEM_003 = 2003;
	private const int CRYSTAL_MODE_EITEM_004 = 2004;
	private const int CRYSTAL_MODE_EITEM_005 = 2005;
	private const int CRYSTAL_MODE_EEXISTER_001 = 3001;
	private const int CRYSTAL_MODE_EEXISTER_002 = 3002;
	private const int CRYSTAL_MODE_EEXISTER_003 = 3003;
	private const int CRYSTAL_MODE_EEXISTER_004 = 3004;
	private const int CRYSTAL_MODE_EEXISTER_005 = 3005;	
	private const int CRYSTAL_MODE_SURPRISE_001 = 9001;
	private const int CRYSTAL_MODE_SURPRISE_002 = 9002;
	private const int CRYSTAL_MODE_SURPRISE_003 = 9003;
	private const int CRYSTAL_MODE_SURPRISE_004 = 9004;
	private const int CRYSTAL_MODE_SURPRISE_005 = 9005;

	/// <summary>
	/// The order of this array matters: indices 0-4 hold the normal codes and 15-19 the surprise
	/// codes, and those are exactly the ranges the Random.Range bounds in getRandomCrystal and
	/// getRandomSurprieCrystal select. Inserting or reordering entries changes which crystals those
	/// methods can spawn.
	/// </summary>
	public static int[] CRYSTAL_MODE_GROUP = { 
		CRYSTAL_MODE_NORMAL_001,CRYSTAL_MODE_NORMAL_002,CRYSTAL_MODE_NORMAL_003,CRYSTAL_MODE_NORMAL_004,CRYSTAL_MODE_NORMAL_005,
		CRYSTAL_MODE_EITEM_001,CRYSTAL_MODE_EITEM_002,CRYSTAL_MODE_EITEM_003,CRYSTAL_MODE_EITEM_004,CRYSTAL_MODE_EITEM_005,
		CRYSTAL_MODE_EEXISTER_001,CRYSTAL_MODE_EEXISTER_002,CRYSTAL_MODE_EEXISTER_003,CRYSTAL_MODE_EEXISTER_004,CRYSTAL_MODE_EEXISTER_005,
		CRYSTAL_MODE_SURPRISE_001,CRYSTAL_MODE_SURPRISE_002,CRYSTAL_MODE_SURPRISE_003,CRYSTAL_MODE_SURPRISE_004,CRYSTAL_MODE_SURPRISE_005, };

	/// <summary>
	/// Each branch instantiates a new clone, so the caller owns the returned object. Every prefab
	/// path must exist under a Resources folder for Resources.Load to find it.
	/// </summary>
	public static GameObject getCrystalMode(int Crystal_Mode) {
		if(Crystal_Mode == CRYSTAL_MODE_NORMAL_001) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_1"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_002) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_2"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_003) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_3"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_004) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_4"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_005) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_5"));
		else if(Crystal_Mode == CRYSTAL_MODE_EITEM_001) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EITEM_1"));
		else if(Crystal_Mode == CRYSTAL_MODE_EITEM_002) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EITEM_2"));
		else if(Crystal_Mode == CRYSTAL_MODE_EITEM_003) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EITEM_3"));
		else if(Crystal_Mode == CRYSTAL_MODE_EITEM_004) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EITEM_4"));
		else if(Crystal_Mode == CRYSTAL_MODE_EITEM_005) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EITEM_5"));
		else if(Crystal_Mode == CRYSTAL_MODE_EEXISTER_001) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EEXISTER_1"));
		else if(Crystal_Mode == CRYSTAL_MODE_EEXISTER_002) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EEXISTER_2"));
		else if(Crystal_Mode == CRYSTAL_MODE_EEXISTER_003) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EEXISTER_3"));
		else if(Crystal_Mode == CRYSTAL_MODE_EEXISTER_004) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EEXISTER_4"));
		else if(Crystal_Mode == CRYSTAL_MODE_EEXISTER_005) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EEXISTER_5"));
		else if(Crystal_Mode == CRYSTAL_MODE_SURPRISE_001
		   		|| Crystal_Mode == CRYSTAL_MODE_SURPRISE_002
				|| Crystal_Mode == CRYSTAL_MODE_SURPRISE_003
				|| Crystal_Mode == CRYSTAL_MODE_SURPRISE_004
				|| Crystal_Mode == CRYSTAL_MODE_SURPRISE_005){
			// All five surprise codes are handled the same way: the specific code is dropped and a
			// random egg prefab is chosen instead.
			return getRandomSurprieCrystal();
		}else{
			// Any code not matched above, for example 0 or 1006, falls back to a random normal
			// crystal rather than returning null.
			return getRandomCrystal();
		}
	}

	/// <summary>
	/// Checks the same five surprise codes as the branch in getCrystalMode, so a caller can tell in
	/// advance whether that method will return a random egg.
	/// </summary>
	public static bool isSurpriseCrystal(int type){
		if(type == CRYSTAL_MODE_SURPRISE_001
					|| type == CRYSTAL_MODE_SURPRISE_002
					|| type == CRYSTAL_MODE_SURPRISE_003
					|| type == CRYSTAL_MODE_SURPRISE_004
					|| type == CRYSTAL_MODE_SURPRISE_005){
			return true;
		}else{
			return false;
		}
	}

	public static GameObject getRandomCrystal() {
		// UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields
		// 0-4: one of the five normal codes, each with equal chance.
		int CrystalOddsGroup = Random.Range(0,5);
		int Crystal_Mode = CRYSTAL_MODE_GROUP[CrystalOddsGroup];

		if(Crystal_Mode == CRYSTAL_MODE_NORMAL_001) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_1"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_002) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_2"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_003) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_3"));
		else if(Crystal_Mode == CRYSTAL_MODE_NORMAL_004) 
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_4"));
		else
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_NORMAL_5"));
	}

	public static GameObject getRandomSurprieCrystal() {
		// The int overload again gives 15-19, the five surprise slots of CRYSTAL_MODE_GROUP, each
		// equally likely, and each surprise code maps to an EGG prefab.
		int CrystalOddsGroup = Random.Range(15,20);
		int Crystal_Mode = CRYSTAL_MODE_GROUP[CrystalOddsGroup];

		if(Crystal_Mode == CRYSTAL_MODE_SURPRISE_001){
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_1"));
		}else if(Crystal_Mode ==  CRYSTAL_MODE_SURPRISE_002){
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_2"));
		}else if(Crystal_Mode ==  CRYSTAL_MODE_SURPRISE_003){
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_3"));
		}else if(Crystal_Mode ==  CRYSTAL_MODE_SURPRISE_004){
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_4"));
		}else if(Crystal_Mode ==  CRYSTAL_MODE_SURPRISE_005){
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_5"));
		}else{
			return (GameObject)Instantiate(Resources.Load("Prefabs/Radar/CrystalMode/CRYSTAL_MODE_TYPE_EGG_1"));
		}
	}

	/// <summary>
	/// The result falls linearly as modelScale rises, and each unit of scale moves it by 2.7 / 10 =
	/// 0.27. Scale 10 gives 1.5, scale 0 gives 4.2, and scale 5 gives 0.27 * 5 + 1.5 = 2.85. Inputs
	/// outside 0-10 are not clamped, so scale 12 gives 0.96, which is below the minimum.
	/// </summary>
	public static float getCrystalDistance(float modelScale) {
		return Crystal_MAP_Range/10 * (10 - modelScale) + Crystal_MAP_Range_Min;
	}

}
