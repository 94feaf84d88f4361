// Stand-in for the SocialConnector plug-in (the phone's share sheet): logs what it shares.
using UnityEngine;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url)
		{
			Debug.Log("Share: " + text + " " + url);
		}
	}
}
