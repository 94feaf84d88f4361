// Stand-in for Unity Ads (no network): initialising only logs and sets the flag.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			Debug.Log("Advertisement.Initialize " + gameId);
			isInitialized = true;
		}
	}
}
