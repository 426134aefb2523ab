/*
 * Sends signed form posts to a statistics server and applies what its JSON replies grant, such as
 * removing ads or unlocking mission packs. RequestJson builds each post, adds a SHA-256 hash over
 * the parameter values and starts WaitForDownload. When the download finishes, WaitForDownload
 * parses the reply and hands it to a per-action callback. Each callback checks the reply with
 * CheckHash before it changes any stored state. The user id comes from storage or from the first
 * session reply. Once a reply sets sendNoStats, later requests skip the network and run their
 * callbacks with null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;

public class WebRequestManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so GetInstance returns null until this component has woken.
	/// </summary>
	private static WebRequestManager instance;
	
	private static string url = "http://www.stats-host.example/castlerushstats/castlerush.php";
	
	/// <summary>
	/// Appended to every string before hashing, so the client and the server must share this value
	/// for hashes to match.
	/// </summary>
	private static string CASTLERUSH_KEY = "YOUR_HASH_KEY";

	public delegate void Callback();
	public delegate void JSONCallback(JSONObject json, Callback callbackMethod);
	
	/// <summary>
	/// Holds the latest parsed reply. Each finished download overwrites it.
	/// </summary>
	private static JSONObject json;
	
	private static string userId;
	public static string UserId
	{
	    get
	    {
	        return userId;
	    }
	}
	
	/// <summary>
	/// When true, RequestJson sends nothing. Only handleRecieveSendStats sets it, and only
	/// SendPromoCode lifts it, for the length of one call.
	/// </summary>
	private static bool sendNoStats;
	
	
	public static WebRequestManager GetInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// Unity runs Start after Awake. A request goes out only when no user id is stored yet; the id
	/// set on the other branch is never sent from here.
	/// </summary>
	void Start()
	{
		userId = StorageManager.getString("userId");
		Dictionary<string, string> parameters = new Dictionary<string, string>();
			
		if(userId != null && !userId.Equals(string.Empty))
		{	
			parameters["id"] = userId;
		}
		// A first run posts the OS. With userId still null, RequestJson signs the post with the
		// current UTC date.
		if(userId == null || userId.Equals(string.Empty))
		{
			string strOS = getOSForStats();
		    parameters["os"] = strOS;
		    RequestJson(CallbackStartSession, null, "stSe", parameters);
		}
	}

	public static string getOSForStats()
	{
		return "Android";
	}

	void Update()
	{
	}
	 
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Only a reply with an id and a valid hash is used. The id is stored, and grants are applied
	/// only when they are not already held, so a repeated grant shows no message.
	/// </summary>
	private void CallbackStartSession(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("id") != null && CheckHash(json))
		{
			userId = json.GetField("id").str;
			StorageManager.setString("userId", userId);
			
			bool isUserInfoText = false;
			// free ads
			if(json.HasField("ads"))
			{
		        bool ads = json.GetField("ads").b;
				if(ads && !StorageManager.isNoAds())
				{
					StorageManager.setNoAds(true);
					StorageManager.save();
				
		            AdvertisingManager.GetInstance().OnDisplayNoAdsResult();
					isUserInfoText = true;
				}
			}
			
			// free packet 5
			bool isPackFiveUnlocked = false;
			// "5+6" unlocks both packs together, and only when neither is unlocked yet.
			if(json.HasField("missions") && json.GetField("missions").GetField("5+6") != null)
			{
			    bool mis5 = json.GetField("missions").GetField("5+6").b;
				if(mis5 && !StorageManager.isMissionPackUnlocked(5) && !StorageManager.isMissionPackUnlocked(6))
				{
					StorageManager.setMissionPackUnlocked(5, true);
					StorageManager.setMissionPackUnlocked(6, true);
					// The buy-button index is the pack number minus one, so packs 5 and 6 map to 4
					// and 5.
					GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(4);
					GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(5);
					StorageManager.save();
					isPackFiveUnlocked = true;
				}
			}
			
			if(isUserInfoText && isPackFiveUnlocked)
			{
				InAppBillingManager.GetInstance().ShowMessageBox("Removed ads from Castle Rush and unlocked mission packs 5 and 6 on this device");
			}
			else if(isUserInfoText)
			{
				InAppBillingManager.GetInstance().ShowMessageBox("Removed ads from Castle Rush on this device");
			}
			else if(isPackFiveUnlocked)
			{
				InAppBillingManager.GetInstance().ShowMessageBox("Mission packs 5 and 6 now unlocked on this device");
			}
					
			// The reply can also switch statistics off for the rest of the session.
			handleRecieveSendStats(json);
		}
	}
	
	/// <summary>
	/// Grants no-ads only when the "ads" flag is true and the hash matches. The caller's callback
	/// runs whether or not the reply was valid.
	/// </summary>
	private void CallbackClickStoreButton(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("ads") != null && json.GetField("hash"))
		{
		    bool ads = json.GetField("ads").b;
			if(ads && CheckHash(json))
			{
				StorageManager.setNoAds(true);
			}
		}
		if(callbackMethod != null)
		{
		    callbackMethod();
		}
	}
	
	private void CallbackClickMissionButton(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("missions") != null && json.GetField("missions").GetField("5+6") != null && json.GetField("hash") != null)
		{
		    bool mis = json.GetField("missions").GetField("5+6").b;
			if(mis && CheckHash(json))
			{
				StorageManager.setMissionPackUnlocked(5, true);
				StorageManager.setMissionPackUnlocked(6, true);
				GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(4);
				GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(5);
				StorageManager.save();
			}
		}
		if(callbackMethod != null)
		{
		    callbackMethod();
		}
	}
	
	/// <summary>
	/// Sends level data for the last mission of a game, and game-field data otherwise.
	/// </summary>
	public void SendLevelOrGameFieldData(int levelPack, int level, int solved, int failed, int canceled, int maxStars, bool isLastGameMission, Callback callback)
	{
		if(isLastGameMission)
		{
			SendLevelData(levelPack, level, solved, failed, canceled, maxStars, callback);
		}
		else
		{
			SendGameFieldData(levelPack, level, solved, failed, canceled, callback);
		}
	}
	
	/// <summary>
	/// Skips the request only when userId is null, so an empty id is still sent. The overall score
	/// goes along as allStars.
	/// </summary>
	public void SendLevelData(int levelPack, int level, int solved, int failed, int canceled, int maxStars, Callback callback)
	{
		if(userId != null)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["id"] = userId;
			parameters["levelPack"] = string.Empty + levelPack;
			parameters["level"] = string.Empty + level;
			parameters["solved"] = string.Empty + solved;
			parameters["failed"] = string.Empty + failed;
			parameters["canceled"] = string.Empty + canceled;
			parameters["maxStars"] = string.Empty + maxStars;
			parameters["allStars"] = string.Empty + StorageManager.getOverallScore();
			RequestJson(CallbackSendLevelData, callback, "adLd", parameters);
		}
	}
	
	/// <summary>
	/// Reacts only to an explicit "stats": false; a missing field or true leaves sendNoStats
	/// unchanged.
	/// </summary>
	private void handleRecieveSendStats(JSONObject json)
	{
		if(json.GetField("stats") != null && json.GetField("stats").b == false)
		{
			sendNoStats = true;
			Debug.Log("dont send stats");
		}
	}
	
	private void CallbackSendLevelData(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("hash") != null && CheckHash(json))
		{
			handleRecieveSendStats(json);
		}
		if(callbackMethod != null)
		{
		    callbackMethod();
		}
	}
	
	
	/// <summary>
	/// Sends the pack as "gameField" and the level as "fieldType".
	/// </summary>
	public void SendGameFieldData(int levelPack, int level, int solved, int failed, int canceled, Callback callback)
	{
		if(userId != null)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["id"] = userId;
			parameters["gameField"] = string.Empty + levelPack;
			parameters["fieldType"] = string.Empty + level;
			parameters["solved"] = string.Empty + solved;
			parameters["failed"] = string.Empty + failed;
			parameters["canceled"] = string.Empty + canceled;
			RequestJson(CallbackSendGameFieldData, callback, "adGf", parameters);
		}
	}
	
	private void CallbackSendGameFieldData(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("hash") != null && CheckHash(json))
		{
			handleRecieveSendStats(json);
		}
		if(callbackMethod != null)
		{
		    callbackMethod();
		}
	}
	
	
	public void ClickStoreButton(Callback callbackMethod)
	{
		if(userId != null)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["id"] = userId;
			RequestJson(CallbackClickStoreButton, callbackMethod, "stBt", parameters);
		}
	}
	
	/// <summary>
	/// The reply handler unlocks packs only for the "5+6" key, whatever mapPackStr held.
	/// </summary>
	public void ClickMissionButton(Callback callbackMethod, string mapPackStr)
	{
		if(userId != null)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["id"] = userId;
			parameters["mp"] = mapPackStr;
			RequestJson(CallbackClickMissionButton, callbackMethod, "miBt", parameters);
		}
	}
	
	/// <summary>
	/// Splits the key of each true entry on '+', so {"5+6": true, "3": false} gives [5, 6]. Each
	/// piece must parse as an int, or Convert.ToInt32 throws.
	/// </summary>
	private List<int> getFreeMissionsFromJSON(JSONObject objMissions)
	{
		List<int> retList = new List<int>();
		char[] spli = new char[]{'+'};
		foreach(string strMission in objMissions.keys)
		{
			JSONObject unlock = objMissions.GetField(strMission);
			if(unlock.b)
			{
				string[] strMissions = strMission.Split(spli);
				foreach(string strM in strMissions)
				{
					retList.Add(Convert.ToInt32(strM));
				}
			}
		}
		return retList;
	}
	
	/// <summary>
	/// An "error" field is shown as the message and nothing is granted. Otherwise ads and packs are
	/// applied and a message is built.
	/// </summary>
	private void CallbackSendPromoCode(JSONObject json, Callback callbackMethod)
	{
		if(json != null && json.GetField("hash") && CheckHash(json))
		{
			JSONObject error = json.GetField("error");
			if(error != null)
			{
				InAppBillingManager.GetInstance().ShowMessageBox(error.str);
			}
			else
			{
				// free ads
				bool isAds = false;
				if(json.HasField("ads"))
				{
					isAds = json.GetField("ads").b;
					if(isAds && !StorageManager.isNoAds())
					{
						StorageManager.setNoAds(true);
						StorageManager.save();

						AdvertisingManager.GetInstance().OnDisplayNoAdsResult();
					}
				}
								
				JSONObject objAdsMin = json.GetField("adsMin");
				if(objAdsMin != null && objAdsMin.f > 0)
				{
				}

			
				// free mission packs
				string strIsMissionsUnlocked = null;
				JSONObject objMissions = json.GetField("missions");
				if(objMissions != null)
				{
					List<int> missions = getFreeMissionsFromJSON(objMissions );
					if(missions.Count > 0)
					{
						if(missions.Count == 1)
						{
							strIsMissionsUnlocked = " " + missions[0];
							StorageManager.setMissionPackUnlocked(missions[0], true);
							GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(missions[0]-1);
						}
						else
						{
							// The suffix is formed after "pack": for [5, 6] it becomes "s 5 and
							// 6", and for [3, 5, 6] it becomes "s 3 5 and 6". A single pack gives
							// " 5".
							strIsMissionsUnlocked = "s";
							for(int i=0; i< missions.Count; i++)
							{
								int mis = missions[i];
								StorageManager.setMissionPackUnlocked(mis, true);
								strIsMissionsUnlocked += (i == missions.Count-1) ?  " and " : " ";
								strIsMissionsUnlocked += mis;
								GUIMenuPackMission.getInstance().RemoveBuyButtonForPack(mis-1);
							}
						}
						
						StorageManager.save();
					}
				}
				
				// A server "msg" takes precedence over the built text. With neither grants nor
				// msg, an empty message box is shown.
				string str = string.Empty;
				JSONObject objMsg = json.GetField("msg");
				if(objMsg != null)
				{
					str = objMsg.str;
				}
				else
				{
					if(isAds && strIsMissionsUnlocked != null)
					{
						str = string.Format("Removed ads from Castle Rush and unlocked mission pack{0} on this device", strIsMissionsUnlocked);
					}
					else if(isAds)
					{
						str = "Removed ads from Castle Rush on this device";
					}
					else if(strIsMissionsUnlocked != null)
					{
						str = string.Format("Mission pack{0} now unlocked on this device", strIsMissionsUnlocked);
					}
				}	
				InAppBillingManager.GetInstance().ShowMessageBox(str);
			}
		}
		if(callbackMethod != null)
		{
		    callbackMethod();
		}
	}
	
	/// <summary>
	/// Clears sendNoStats so a promo code is sent even while statistics are off. RequestJson starts
	/// the post before returning, so restoring the flag afterwards does not block it.
	/// </summary>
	public void SendPromoCode(string promoCode, Callback callbackMethod = null)
	{
		bool tmpNoSendingStats = sendNoStats;
		sendNoStats = false;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["id"] = userId;
		parameters["code"] = promoCode;
		RequestJson(CallbackSendPromoCode, callbackMethod, "proCo", parameters);
		sendNoStats = tmpNoSendingStats;
	}
	
	/// <summary>
	/// Concatenates the parameter values in dictionary order as the string to sign. Either way, the
	/// direct callback takes precedence over the indirect one.
	/// </summary>
	private void RequestJson(JSONCallback directCallback, Callback indirectCallback, string action, Dictionary<string, string> parameters)
    {
		if(!sendNoStats)
		{
			WWWForm form = new WWWForm();    
			string strToSign = string.Empty;
			
			form.AddField("action", action);
			foreach(string key in parameters.Keys)
			{
				form.AddField(key, parameters[key]);
				strToSign += parameters[key] + string.Empty;
			}
			// Signs the values when there are any and userId is non-null. Otherwise it signs the
			// user id, or else the UTC date as yyyyMMdd.
			if(!strToSign.Equals(string.Empty) && userId != null)
			{
				form.AddField("hash", generateHash(strToSign));
			}
			else if(userId != null && !userId.Equals(string.Empty))
			{
      			form.AddField("hash", generateHash(userId));
			}
			else
			{
				DateTime now = DateTime.UtcNow;
				String date = String.Format("{0:yyyyMMdd}", now);
				form.AddField("hash", generateHash(date));
			}
			
			
	    	WWW download = new WWW(url, form);
	
	        StartCoroutine(WaitForDownload(download, directCallback, indirectCallback));
		}
		else
		{
			// With statistics off, callers still get their callback, with a null reply.
			if(directCallback != null)
			{
				directCallback(null, indirectCallback);
			}
			else if(indirectCallback != null)
			{
				indirectCallback();
			}
		}
    }
	
	/// <summary>
	/// Yielding the WWW resumes once the download ends. On error, the reply is null, and the
	/// callbacks must handle that.
	/// </summary>
	private IEnumerator WaitForDownload(WWW download, JSONCallback directCallback, Callback indirectCallback)
	{
		yield return download;
		
		if(!string.IsNullOrEmpty(download.error))
		{
			Debug.Log("Error downloading: " + download.error);
			json = null;
		}
		else
		{
			json = new JSONObject(download.text, false);
		}
		
		if(directCallback != null)
		{
			directCallback(json, indirectCallback);
		}
		else if(indirectCallback != null)
		{
			indirectCallback();
		}
	}
	
	/// <summary>
	/// Rebuilds the signed string from the reply and compares its hash with the received "hash". A
	/// reply without "hash" fails.
	/// </summary>
	private bool CheckHash(JSONObject json)
	{
		bool result = false;
		if(json.HasField("hash"))
		{
			string strToSign = CreateStringToHash(json);
			string hash = json.GetField("hash").str;
			// Base64 never contains a backslash, so removing them strips only JSON escape
			// characters, such as in "\/".
			hash = hash.Replace("\\", string.Empty);
			result = generateHash(strToSign).Equals(hash);
		}
		return result;
	}
	
	/// <summary>
	/// Joins the fields in key order, skipping "hash" and "action": {"id":"ab","ads":true} gives
	/// "ab1". Nested objects recurse, and arrays or nulls add nothing.
	/// </summary>
	private string CreateStringToHash(JSONObject json)
	{
		string strHash = string.Empty;
		foreach(string key in json.keys)
		{
			if(!key.Equals("hash") && !key.Equals("action"))
			{
				strHash += GetSingleStrToHash(json.GetField(key));
			}
		}
		return strHash;
	}
	
	private string GetSingleStrToHash(JSONObject json)
	{
		if(json.IsBool)
		{
			return json.b ? "1" : "0";
		}
		if(json.IsString)
		{
			return json.str;
		}
		if(json.IsNumber)
		{
			// Numbers use the default string form of the parsed value, which must match how the
			// server wrote them.
			return string.Empty + json.n;
		}
		if(json.IsObject)
		{
			return CreateStringToHash(json);
		}		
		return string.Empty;
	}
	
	/// <summary>
	/// Hashes the UTF-8 bytes of data plus the key with SHA-256 and returns the 32 bytes as 44
	/// Base64 characters.
	/// </summary>
	public static string generateHash(string data)
	{
		SHA256 sha256 = SHA256.Create();
		
		string strHashMe = data + CASTLERUSH_KEY;

		byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(strHashMe));
		// Return the Base64 encoded result
		return Convert.ToBase64String(hash);
	}
		

}
