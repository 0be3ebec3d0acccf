using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

/// <summary>
/// Score pole / leaderboards. Collidable.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class ScorePole : Interactable
{ 
	/// <summary>
	/// The user identifier.
	/// </summary>
	public string userId = string.Empty;

	/// <summary>
	/// Localization text identifier.
	/// </summary>
	private const string NEW_HIGHSCORE_TEXT_ID = "{lbl_ingame_new_highscore}";

	/// <summary>
	/// The localized new highscore text.
	/// </summary>
	private string newHighscoreText;

	/// <summary>
	/// Reference to sprite renderer
	/// </summary>
	private SpriteRenderer photoSprite;

	/// <summary>
	/// Created sprite
	/// </summary>
	private Sprite createdSprite;

	public override void Touch()
	{
		if (!Touched)
		{ 
			ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(newHighscoreText);
			AudioManager.PlaySound("new_highscore", false);

			base.Touch();
		}
	}

	void Awake()
	{
		// Get reference to sprite renderer
		photoSprite = GetComponent<SpriteRenderer>();

		// Replace text with specified identifier
		newHighscoreText = SheetManager.ReplaceText(NEW_HIGHSCORE_TEXT_ID, "locsheet");
	}

	void Start()
	{
        Initialize();
	}

    /// <summary>
    /// Initialize
    /// </summary>
    public void Initialize()
    {
        // Set picture if has user
        if (!string.IsNullOrEmpty(userId) && 
			PersistentSingleton<SocialManager>.Instance.UserProfiles != null &&
			PersistentSingleton<SocialManager>.Instance.UserProfiles.ContainsKey(userId))
        {
            StartCoroutine(SetPicture(PersistentSingleton<SocialManager>.Instance.UserProfiles[userId]));
        }
    }

	void Update ()
	{
		
	}

	/// <summary>
	/// Sets the picture.
	/// </summary>
	/// <returns>The picture.</returns>
	private IEnumerator SetPicture(IUserProfile profile)
	{
		Debug.Log("SetPicture coroutine start");

		float timeout = 5f;

		var googleProfile = profile as PlayGamesUserProfile;

		while (googleProfile.image == null)
		{
			timeout -= Time.deltaTime;

			if (timeout <= 0f)
			{
				break;
			}

			yield return null;
		}

		if (googleProfile.image != null)
		{
			Debug.Log("Setting picture");
			createdSprite = Sprite.Create(googleProfile.image, new Rect(0, 0, googleProfile.image.width, googleProfile.image.height), new Vector2(0.5f, 0.5f));
			photoSprite.sprite = createdSprite;
		}
		else
		{
			Debug.Log("Picture is null, timeout = " + timeout);

			yield break; 
		}
	}

	private void OnDestroy()
	{
		if (createdSprite != null)
		{
			Destroy(createdSprite);
		}
	}
}
