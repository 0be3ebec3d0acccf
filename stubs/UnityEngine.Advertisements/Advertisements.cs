// Stand-in for Unity Ads (UnityEngine.Advertisements): only the enums and values that the game names; nothing shows an ad.
namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished }
	public enum PlacementState { }
}
