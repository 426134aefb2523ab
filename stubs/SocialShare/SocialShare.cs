// Stand-in for the share-sheet plug-in: it logs the text and the link it would share.
using UnityEngine;

public class SocialShare
{
	public static void ShareScreenshot(string text, string url)
	{
		Debug.Log("Share: " + text + " " + url);
	}
}
