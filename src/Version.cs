using UnityEngine;

public class Version
{
	private Version() { }
	
	public const int VERSION_MAIN	= 1;
	public const int VERSION_SUB	= 5;
	public const string PREFIX		= "V";
	
	private const int CLEAR_ON_VERSION_MAIN		= -1;
	private const int CLEAR_ON_VERSION_SUB		= -1;
	
	private static bool isUpdate = false;
	
	/// <summary>
	/// Returns the display string of the version prefix[main].[sub]
	/// </summary>
	/// <returns>
	/// display string of hte version
	/// </returns>
	public static string GetDisplayString()
	{
		// With the current constants this yields "V1.5".
		return PREFIX + VERSION_MAIN + "." + VERSION_SUB;
	}
	
	/// <summary>
	/// Check for version updates and clears save game if needed + updates last version number in save game
	/// </summary>
	/// <returns>
	/// true, when a version update has appeared (avd, preview mode)<br>
	/// false, when version has not changed
	/// </returns>
	public static bool HandleUpdate()
	{
		int _lastMain = StorageManager.getInt("lastMainVersion_");
		int _lastSub = StorageManager.getInt("lastSubVersion_");
		
		// Any mismatch counts as an update, older or newer stored numbers alike.
		if(_lastMain != VERSION_MAIN || _lastSub != VERSION_SUB)
		{
			// try to delete level data if needed
			if(Version.CheckToClearSaveGame(_lastMain, _lastSub))
			{
				StorageManager.deleteAllLevelData();
			}
			
			// Update local stored version number
			StorageManager.setInt("lastMainVersion_", Version.VERSION_MAIN);
			StorageManager.setInt("lastSubVersion_", Version.VERSION_SUB);
			StorageManager.save();
			
			// Stays true for the rest of the session; nothing here resets it.
			isUpdate = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// evaluates if (_main0, _sub0) was an older version than (_main1, _sub1)	
	/// </summary>
	/// <param name="_main0">
	/// main version
	/// </param>
	/// <param name="_sub0">
	/// sub version
	/// </param>
	/// <param name="_main1">
	/// main version
	/// </param>
	/// <param name="_sub1">
	/// sub version
	/// </param>
	/// <returns>
	/// true, when (_main0, _sub0) was an earlier version<br>
	/// false, when not
	/// </returns>
	private static bool WasEarlier(int _main0, int _sub0, int _main1, int _sub1)
	{
		// The main number decides first: (1, 9) is earlier than (2, 0).
		if(_main0 != _main1)
		{
			return _main0 < _main1;
		}
		return _sub0 < _sub1;
	}
	
	/// <summary>
	/// Decides whether the save game must be cleared on a version update; currently it never is
	/// </summary>
	/// <param name="_lastMain">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="_lastSub">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// always false
	/// </returns>
	private static bool CheckToClearSaveGame(int _lastMain, int _lastSub)
	{
		return false;
	}
	
	public static bool IsUpdate()
	{
		return isUpdate;
	}
}
