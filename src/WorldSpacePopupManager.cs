using UnityEngine;

/// <summary>
/// Manager for spawning world-space popups
/// </summary>
public class WorldSpacePopupManager : Singleton<WorldSpacePopupManager>
{
    /// <summary>
    /// Parent for popup particles
    /// </summary>
    public Transform PopupParent;

    /// <summary>
    /// Particle pools
    /// </summary>
    ObjectPool IntelPopupPool;

    public override void Awake()
    {
        base.Awake();

        IntelPopupPool = new ObjectPool(PersistentSingleton<ResourcesManager>.Instance.WorldSpacePopupPrefab.gameObject, PopupParent, 2, true);
    }

    /// <summary>
    /// Shows the intel counter.
    /// </summary>
    /// <param name="count">How many intels collected</param>
    /// <param name="position">Position where pickuping an intel</param>
	public static void ShowIntelCounter(int count, Vector3 position)
    {
        if (PersistentSingleton<GameManager>.Instance.DisableIntelPopups)
            return;

        WorldSpacePopup popup = Singleton<WorldSpacePopupManager>.Instance.IntelPopupPool.Spawn().GetComponent<WorldSpacePopup>();
        popup.Initialize(position, "+" + count);
    }
}
