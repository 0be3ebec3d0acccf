// Stand-in for Unity Ads (UnityEngine.Advertisements): only the enums the game names; nothing shows an ad.
namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }
}
