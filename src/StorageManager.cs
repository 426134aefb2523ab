/*
 * Persists game progress, purchases, settings and tutorial flags in Unity PlayerPrefs through
 * static wrappers keyed by string constants. Per-pack unlock progress and per-level scores use
 * keys built from pack and level ids. Purchase flags are stored under hashes of the key plus the
 * user id, so they read as false under a different user id. Nothing reaches disk until save() runs
 * or the application quits normally.
 */
using UnityEngine;
using System;
using System.Text;

public class StorageManager : MonoBehaviour {
	/// <summary>
	/// Suffixed with a zero-based pack id; the stored int is the highest unlocked level index, and
	/// a missing key means locked for most packs.
	/// </summary>
	private const string KEY_UNLOCKED_LEVEL				= "unlockedLevel_";		// unlockedLevel_  ... missionPackId
	private const string KEY_SCORE_LEVEL_X				= "scoreLevel_";			// scoreLevel_x    ... missionPackId_levelId
	
	public const string KEY_LAST_MAIN_VERSION           = "lastMainVersion_";
    public const string KEY_LAST_SUB_VERSION            = "lastSubVersion_";
    public const string KEY_NUM_GAMES_AFTER_AD          = "numGamesAfterAd_";
    public const string KEY_USER_ID                     = "userId";
	
	private const string KEY_BOUGHT_NO_ADS				= "boughtNoAds";
	/// <summary>
	/// Suffixed with the pack number, which is one higher than the zero-based id used by the unlock
	/// and score keys.
	/// </summary>
	public const string KEY_MISSION_PACK_X_BOUGHT  	   = "boughtMissionPack"; // + number
	private const string KEY_MUSIC_ENABLED			    = "musicEnabled";
	private const string KEY_SFX_ENABLED			    = "sfxEnabled";
	public const string KEY_TUTORIAL_QUICK_SINGLEPLAYER = "tutorialQuickSP";
	public const string KEY_TUTORIAL_QUICK_PvE          = "tutorialQuickPvE";
	public const string KEY_TUTORIAL_QUICK_PvP          = "tutorialQuickPvP";
	
	public static void init() {
	}
	
	public static void setInt(string key, int val) {
		PlayerPrefs.SetInt(key, val);
	}
			
	/// <summary>
	/// A missing key reads as 0, so the first update stores just mod.
	/// </summary>
	public static void updateInt(string key, int mod) {
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key)+mod);
	}
	
	public static int getInt(string key) {
		return PlayerPrefs.GetInt(key);
	}
	
	public static void setBool(string key, bool val) {
		PlayerPrefs.SetInt(key, val ? 1 : 0);
	}
	
	public static bool getBool(string key) {
		return PlayerPrefs.GetInt(key) != 0;
	}
	
	public static bool hasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}
	
	public static void setString(string key, string val){
		PlayerPrefs.SetString(key, val);
	}
	
	public static string getString(string key) {
		return PlayerPrefs.GetString(key);
	}
	
	/// <summary>
	/// A missing key means the player never chose, so music defaults to on.
	/// </summary>
	public static bool isMusicEnabled() {
		return (!hasKey(KEY_MUSIC_ENABLED)) || getBool(KEY_MUSIC_ENABLED);
	}
	
	public static void setMusicEnabled(bool enabled) {
		setBool(KEY_MUSIC_ENABLED, enabled);
	}
	
	public static bool isSFXEnabled() {
		return (!hasKey(KEY_SFX_ENABLED)) || getBool(KEY_SFX_ENABLED);
	}
	
	public static void setSFXEnabled(bool enabled) {
		setBool(KEY_SFX_ENABLED, enabled);
	}
	
	private static string getUnlockedLevelKey(int missionPackId) {
		return KEY_UNLOCKED_LEVEL+missionPackId;
	}
	
	public static bool isNoAds() {
		return getSecureBool(KEY_BOUGHT_NO_ADS);
	}
	
	public static void setNoAds(bool noAds) {
		setSecureBool(KEY_BOUGHT_NO_ADS, noAds);
	}
	
	public static bool isMissionPackUnlocked(int pack) {
		return getSecureBool(KEY_MISSION_PACK_X_BOUGHT + pack);
	}

	/// <summary>
	/// Also keeps the level-unlock entry in step: for pack 5 it touches "unlockedLevel_4". Locking
	/// removes that entry and the pack's normal-level scores; unlocking creates it at level 0
	/// unless progress already exists.
	/// </summary>
	public static void setMissionPackUnlocked(int pack, bool val) {
		setSecureBool(KEY_MISSION_PACK_X_BOUGHT + pack, val);
		string s = getUnlockedLevelKey(pack-1);
		if(!val) {
			if(hasKey(s)) {
				PlayerPrefs.DeleteKey(s);
				for(int i=0; i<MissionManager.NORMAL_LEVELS; i++ ) {
					PlayerPrefs.DeleteKey(getScoreKey(pack-1, i));
				}
			}
		} else {
            // A negative stored value is treated like a missing one and reset to level 0.
            if(!hasKey(s) || getInt(s) < 0) {
				setInt(s, 0);
			}
		}
	}
	
	/// <summary>
	/// False deletes the hashed entry rather than storing 0, and getSecureBool reads a missing
	/// entry as false, so both leave the same result.
	/// </summary>
	public static void setSecureBool(string key, bool val) {
		string hashKey = WebRequestManager.generateHash(key + WebRequestManager.UserId);
		if(!val) {
			if(hasKey(hashKey)) {
				PlayerPrefs.DeleteKey(hashKey);
			}
		} else {
			setBool(hashKey, val);
		}
	}
	
	public static bool getSecureBool(string key) {
		string hashKey = WebRequestManager.generateHash(key + WebRequestManager.UserId);
		return hasKey(hashKey) && getBool(hashKey);
	}
	
	
	/// <summary>
	/// Returns the stored level index, or for a missing key 0 when the pack starts open and -1 when
	/// it is still locked.
	/// </summary>
	public static int getUnlockedLevel(int missionPackId) {
		string s = getUnlockedLevelKey(missionPackId);
		if(!hasKey(s)) {
			// if the first is missing, we haven't unlocked one even though we should.
			if(missionPackId == 0 || MissionManager.isPaidMissionPack(missionPackId+1)) return 0;
			
			return -1;
		}
		return getInt(s);
	}
	
	public static void setUnlockedLevel(int missionPackId, int newUnlockedLevel) {
		setInt(getUnlockedLevelKey(missionPackId), newUnlockedLevel);
	}
	
	
	/// <summary>
	/// For pack 2, level 7 this gives "scoreLevel_2_7".
	/// </summary>
	private static string getScoreKey(int missionPackId, int levelId) {
		return KEY_SCORE_LEVEL_X+missionPackId+"_"+levelId;
	}
	
	public static int getScore(int missionPackId, int levelId) {
		string s = getScoreKey(missionPackId, levelId);
		return hasKey(s) ? getInt(s) : 0; 
	}
	
	public static void setScore(int missionPackId, int levelId, int score) {
		string s = getScoreKey(missionPackId, levelId); 
		setInt(s, score);
	}
	
	public static bool hasTutorialCompleted(string tutorial){
		return hasKey(tutorial) && getBool(tutorial);
	}
	
	public static void setTutorialCompleted(string tutorial){
        Debug.Log("Set Tutorial Completed!");
        setBool(tutorial, true);
	}
	
	public static void resetAllTutorialCompleted(){
		PlayerPrefs.DeleteKey(KEY_TUTORIAL_QUICK_PvE);
        PlayerPrefs.DeleteKey(KEY_TUTORIAL_QUICK_PvP);
        PlayerPrefs.DeleteKey(KEY_TUTORIAL_QUICK_SINGLEPLAYER);
	}
	
	/// <summary>
	/// Walks pack ids upward from 0 and stops at the first missing unlock key, so packs after a gap
	/// keep their data.
	/// </summary>
	public static void deleteAllLevelData() {
		
		int i = 0; 
		string key = getUnlockedLevelKey(i);
		while(hasKey(key)) {
			PlayerPrefs.DeleteKey(key);
			for(int j=0; j<MissionManager.NORMAL_LEVELS; j++) {
				PlayerPrefs.DeleteKey(getScoreKey(i, j));
			}
			
			i++;
            key = getUnlockedLevelKey(i);

		}
		
	}
	
	public static bool hasEveryNormalLevelXStars(int pack, int stars) {
        for (int jj = 0; jj < MissionManager.NORMAL_LEVELS; jj++)
        {
            // A missing score reads as 0, so an unplayed level fails any check with stars above 0.
            if (getInt(getScoreKey(pack, jj)) < stars)
            {
                return false;
            }
        }

        return true;
	}
	
	/// <summary>
	/// Values above 3 are clamped to 3; any negative value leaves scores untouched. Endless-mode
	/// slots get scores too, and every paid pack is unlocked afterwards.
	/// </summary>
	public static void cheatUnlockAllLevels(int starCount=-1) { // starCount = -1 -> don't set stars
		if(starCount > 3) starCount = 3;
		
		for(int i=0; i<MissionManager.NUM_MISSION_PACKS; i++) {
			setUnlockedLevel(i, MissionManager.NORMAL_LEVELS + MissionManager.NUM_ENDLESS_MODES);
			if(starCount >= 0) {
				for(int j=0; j < (MissionManager.NORMAL_LEVELS+MissionManager.NUM_ENDLESS_MODES); j++) { 
					setScore(i, j, starCount);
				}
			}
		}
		
		//unlock all paid levels!
		for(int k=0; k<MissionManager.paidMissionPacks.Length; k++) {
			setMissionPackUnlocked(MissionManager.paidMissionPacks[k], true);
		}
	}
	
	public static void cheatUnlockAllLevelsWithRandomStarCount() {
		for(int i=0; i<MissionManager.NUM_MISSION_PACKS; i++) {
			for(int j=0; j < MissionManager.NORMAL_LEVELS; j++) { 
				// Gives each normal level a random star count of at least 1.
				setInt(getScoreKey(i, j), (int)(UnityEngine.Random.value*3f)+1);
			}
			setUnlockedLevel(i, MissionManager.NORMAL_LEVELS);
		}
		
		//unlock all paid levels!
		for(int k=0; k<MissionManager.paidMissionPacks.Length; k++) {
			setMissionPackUnlocked(MissionManager.paidMissionPacks[k], true);
		}
	}
	
	public static void cheatUnlockAllLevelOfPackWithRandomStarCount(int pack) {
		for(int i=0; i<MissionManager.NORMAL_LEVELS; i++) {
			setInt(getScoreKey(pack, i), (int)(UnityEngine.Random.value*3f)+1);
		}
		setUnlockedLevel(pack, 14);
	}
	
	/// <summary>
	/// Every pack gets 3 stars on normal levels except level 0, which gets 1, and the paid packs
	/// end up locked, which also deletes their unlock entry and normal scores.
	/// </summary>
	public static void cheatUnlockAllLevelsWithMaxStarCountExeptFirstAndLockPaid() {
		for(int i=0; i < MissionManager.NUM_MISSION_PACKS; i++) {
			for(int j=1; j < MissionManager.NORMAL_LEVELS; j++) { 
				setInt(getScoreKey(i, j), 3);
			}
			setInt(getScoreKey(i, 0), 1);
			setUnlockedLevel(i, 16);
		}
		
		//lock all paid levels!
		for(int k=0; k < MissionManager.paidMissionPacks.Length; k++) {
			setMissionPackUnlocked(MissionManager.paidMissionPacks[k], false);
		}
	}

	
	/// <summary>
	/// Fully unlocks every pack before the target; the target itself is opened at level 0 only if
	/// it reads as locked, so existing progress there is kept.
	/// </summary>
	public static void cheatUnlockMissionPack(int missionPack) {
		for(int i=0; i<missionPack; i++) {
			setUnlockedLevel(i, MissionManager.NORMAL_LEVELS);
		}
		
		if(getUnlockedLevel(missionPack) < 0) {
			setUnlockedLevel(missionPack, 0);
		}
	}
	
	/// <summary>
	/// Writes pending PlayerPrefs changes to storage immediately instead of waiting for application
	/// quit.
	/// </summary>
	public static void save() {
		PlayerPrefs.Save();
	}
	
	public static void deleteAll() {
        PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Adds the stars of every normal and endless slot across all packs; missing scores count as 0.
	/// </summary>
	public static int getOverallScore() {
		int total = 0;
		for(int i=0; i<MissionManager.NUM_MISSION_PACKS; i++) {
			for(int j=0; j< (MissionManager.NORMAL_LEVELS+MissionManager.NUM_ENDLESS_MODES); j++) {
				total += getScore(i, j);
			}
		}
		return total;
	}
	
	/// <summary>
	/// Three stars per slot: with 2 packs of 10 slots each this gives 2*10*3 = 60.
	/// </summary>
	public static int getMaxScore() {
		return (MissionManager.NORMAL_LEVELS+MissionManager.NUM_ENDLESS_MODES)*MissionManager.NUM_MISSION_PACKS *3;
	}
 
}
