/*
 * Player-side shared types: social sign-in status, unlock and tank-tier states, a rider's
 * catalogue record, and handler types. The Unity Ads handler reports the ShowResult together with
 * the AdType and the placement state.
 */
using UnityEngine.Advertisements;

public enum SocialStatus
{
    FirstTime,
    LoggedIn,
    LoggedOut,
    Declined
}
public enum UnlockState
{
    Locked,
    Unlocked,
    RecentlyUnlocked
}

public enum TankTierStatus
{
	Locked,
	InProgress,
	Completed
}

public struct TankRiderData
{
	public TankRider.Type RiderType;

	public string ID;
	public string Name;
	public string Description;

	public int PriceCoins;
	public string PreviewIconName;
	public string IconName;

	public bool Starter;
	public bool Disabled;
}

public delegate void UnityAdsEventHandler(ShowResult result, AdType adType, PlacementState state);
