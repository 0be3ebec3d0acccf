/*
 * Drives an orthographic camera that follows the player-tagged object, blending offset and zoom
 * between modes and layering screen shake on top. Initialize, run from Awake, sets the static
 * Instance that every static method (ChangeMode, Shake, CenterOnEnemy, ApplySettings) goes
 * through. Each LateUpdate computes the unshaken position and stores it in originPosition.
 * FixedUpdate then shakes around that position and can switch to End mode. Screen transitions run
 * as coroutines, one at a time, guarded by isTransitioning.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraScript : MonoBehaviour {

	// STATIC VARIABLES

    static CameraScript _instance;
    const string PLAYER_TAG = "Player";

	//CAMERA MODE
	public enum CameraMode
	{
		Entrance,
		Menu,
		Game,
		End,
		EnemyIntro
	}

    //INTERNAL FIELDS
    public static bool beginPlay;
    /// <summary>
    /// Chooses the raycast-based vertical placement in LateUpdate instead of the plain
    /// distance-from-ground one.
    /// </summary>
    public bool smartCamera;

    //INSPECTOR FIELDS
    [HideInInspector] public Camera cameraComponent;
    public Camera ForegroundCamera;
    public Camera BackgroundCamera;
    /// <summary>
    /// Each FixedUpdate subtracts shake_decay from shake_intensity until it is no longer positive;
    /// a zero shake_direction means random jitter instead of a fixed push.
    /// </summary>
    private float shake_decay = 0.0f;
    private float shake_intensity = 0.0f;
    private Vector2 shake_direction = Vector2.zero;

    private Transform targetTransform;
    private Transform tankTransform;
    private PlayerTank tankScript;

    private Vector3 enemyIntroPosition;
    /// <summary>
    /// Unshaken position written at the end of LateUpdate; FixedUpdate shakes relative to it so
    /// shake offsets never accumulate.
    /// </summary>
    private Vector3 originPosition;
    private Quaternion originRotation;
    private CameraMode currentMode;

    /// <summary>
    /// cameraOffset is the live value, blended from previousOffset toward targetOffset while time
    /// runs from 0 to 1.
    /// </summary>
    private Vector3 cameraOffset;
    private Vector3 targetOffset;
    private Vector3 previousOffset;

    private float targetCameraSize;
    private float previousCameraSize;
    private float time;

    /// <summary>
    /// pos is the smoothed follow point, tmp_pos is last frame's pos used as the SmoothDamp start,
    /// and smoothDamp carries the SmoothDamp velocity between frames.
    /// </summary>
    private Vector3 pos;
    private Vector3 smoothDamp;
    private Vector3 tmp_pos;

    Vector3 cameraOffsetMenu = new Vector3(2f, 2.5f);
    Vector3 cameraOffsetGame = new Vector3(8f, 3.3f);
    Vector3 cameraOffsetEntrance = new Vector3(5f, 3.5f);
    float cameraSize = 6f;
    float cameraSizeGame = 8f;
    float cameraSizeEntrance = 7.5f;
    float cameraSizeMenu = 6f;

    public float shakeAberration = 100f;
    public float shakeNoise = 50.0f;

    private bool isRGBAHalfSupported = true;

    [Header("Settings")]
    public PostProcessingProfile PostProcessProfileHigh;
    public PostProcessingProfile PostProcessProfileLow;
    public PostProcessingProfile PostProcessProfilePC;
    public GameObject FilmEffectObject;

    #region Instance
    public static CameraScript Instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        Initialize();
    }

    void OnEnable()
    {
        ApplySettings();
    }
    #endregion

    #region Methods
    public void Initialize()
    {
        if (Instance != null)
        {
            Debug.LogError("Scene was reloaded, but old manager still exists!");
        }
        else
        {
            _instance = this;
        }
        targetTransform = GameObject.FindGameObjectWithTag(PLAYER_TAG).transform;
        tankTransform = targetTransform;
        tankScript = targetTransform.GetComponent<PlayerTank>();
        beginPlay = false;

        // A 4:3 screen such as 1024x768 gives 1.333, inside the range, so the game offset widens
        // to 10 to the right.
        float aspect = (1f * Screen.width) / (1f * Screen.height);
        if (aspect > 1.3f && aspect < 1.4f)
        {
            cameraOffsetGame.x = 10f;
        }

        #pragma warning disable CS0618 // Type or member is obsolete
        postProcessingBehaviour = GetComponent<PostProcessingBehaviour>();
#pragma warning restore CS0618 // Type or member is obsolete

        // Seeding with the player position makes the first SmoothDamp start at the player.
        tmp_pos = new Vector3(targetTransform.position.x, targetTransform.position.y, targetTransform.position.z);

        isRGBAHalfSupported = SystemInfo.SupportsTextureFormat(TextureFormat.RGBAHalf);

        cameraComponent = GetComponent<Camera>();
        // ChangeMode acts on Instance, so these values feed the first blend only when Instance is
        // this object; here offset stays at the entrance value while size blends from 8 to 7.5.
        cameraOffset = cameraOffsetEntrance;
        previousOffset = cameraOffset;
        cameraSize = cameraSizeGame;
        previousCameraSize = cameraSize;
        ChangeMode(CameraMode.Entrance);
        pos = transform.position;

        // Kept hidden until a transition coroutine turns it on.
        TransitionImageEffect.enabled = false;
    }

    void LateUpdate()
    {
        if (targetTransform == null)
        {
            return;
        }

        //UPDATE VALUES
        if (time <= 1f && (currentMode != CameraMode.End))
        {
            // At 1.2 per unscaled second a blend lasts about 0.83 s and ignores timeScale;
            // SmoothStep clamps the last overshooting step to 1.
            time += 1.2f * Time.unscaledDeltaTime;
            // Lerping as Vector2 leaves the offset's z at 0, so the -10 z set below survives the
            // offset being added.
            cameraOffset = Vector2.Lerp(previousOffset, targetOffset, Mathf.SmoothStep(0, 1, time));
            cameraSize = Mathf.Lerp (previousCameraSize, targetCameraSize, Mathf.SmoothStep (0, 1, time));
        }

        //SMART OFFSET CODES
        if (currentMode != CameraMode.End)
        {
            if (smartCamera)
            {
                // The ray starts 10 units ahead of and 50 above the target and is cast 100 units
                // down against the GROUND layer to find the ground ahead.
                Vector3 rayPos = new Vector3(targetTransform.position.x + 10, targetTransform.position.y + 50, targetTransform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(rayPos, -Vector2.up, 100f, 1 << LayerMask.NameToLayer("GROUND"));
                // The camera y is the lower of the ground hit and the target y minus
                // (distanceFromGround minus half the x offset, capped at 18); with y 20, distance
                // 6, offset.x 8 that is 18, and ground at 12 gives 12.
                float groundDist = Mathf.Clamp(hit.point.y, float.MinValue, targetTransform.position.y - 
                    Mathf.Clamp(tankScript.distanceFromGround - (cameraOffset.x) / 2, float.MinValue, 18f));
                Vector3 cPos = new Vector3(targetTransform.position.x, groundDist, targetTransform.position.z);

                switch (currentMode)
                {
                    // pos is left untouched, so the camera holds still during the entrance.
                    case CameraMode.Entrance:
                        break;
                    case CameraMode.EnemyIntro:
                        // Unscaled time keeps the pan moving while the game is slowed or paused.
                        pos = Vector3.SmoothDamp(tmp_pos,enemyIntroPosition, ref smoothDamp, 0.3f, 100f, Time.unscaledDeltaTime);
                        break;
                    default:
                        pos = Vector3.SmoothDamp(tmp_pos, cPos, ref smoothDamp, 0.3f);
                        break;
                }
            }
            else
            {
                // The camera sits distanceFromGround below the target, capped at 18, so it stays
                // near the ground as the tank climbs.
                float cameraY = targetTransform.position.y - Mathf.Clamp(tankScript.distanceFromGround, float.MinValue, 18f);
                Vector3 cPos = new Vector3(targetTransform.position.x, cameraY, targetTransform.position.z);
                pos = Vector3.SmoothDamp(tmp_pos, cPos, ref smoothDamp, 0.3f);
            }
        }

        // Keeps the camera in front of the 2D scene.
        pos.z = -10f;
        tmp_pos = pos;

        //APPLY POSITION
        if (currentMode == CameraMode.Entrance)
        {
            // Outside Entrance the view widens by a sixth of the height above ground: size 8 at
            // distance 12 gives 10, always kept within 6 to 12.
            cameraComponent.orthographicSize = Mathf.Clamp(cameraSize, 6f, 12f);
        }
        else
        {
            cameraComponent.orthographicSize = Mathf.Clamp(cameraSize + tankScript.distanceFromGround / 6f, 6f, 12f);
        }

        transform.position = pos;
        transform.position += cameraOffset;

        originPosition = transform.position;
    }

    public void FixedUpdate()
    {
        //SCREEN SHAKE
        if (shake_intensity > 0)
        {
            if (shake_direction != Vector2.zero)
            {
                Vector3 position = originPosition;

                // A directional shake is a fixed push along the direction that shrinks as
                // intensity decays.
                position.x += shake_direction.x * shake_intensity;
                position.y += shake_direction.y * shake_intensity;

                transform.position = position;
            }
            else
            {
                // Position jitters inside a sphere of radius intensity and each rotation component
                // by up to 0.2 times intensity.
                transform.position = originPosition + Random.insideUnitSphere * shake_intensity;

                tempQuaternion = new Quaternion(originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f, originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f, originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f, originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
                transform.rotation = tempQuaternion;
            }
            // Linear decay: intensity 0.5 with decay 0.05 ends after 10 physics steps.
            shake_intensity -= shake_decay;
        }
        else
        {
            // At a 0.02 s fixed step the lerp factor is 1, so rotation snaps straight back to
            // identity.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.fixedDeltaTime * 50f);
        }

        // When the last checkpoint is within 5 units of the current distance and the current
        // checkpoint is not the last one, End is set; in End mode LateUpdate neither blends nor
        // follows, so the camera holds position.
        if (Utils.Last(LevelManager.Checkpoints).Distance < PlayerData.currentDistance + 5 &&
            PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex != LevelManager.Checkpoints.Count - 1)
        {
            //FALLBACK
            ChangeMode(CameraMode.End);            
        }
    }

    /// <summary>
    /// Snapshots the current offset and size as the blend start, picks targets for the mode and
    /// resets time so LateUpdate blends toward them.
    /// </summary>
    public static void ChangeMode(CameraMode mode)
    {
        Instance.previousOffset = Instance.cameraOffset;
        Instance.previousCameraSize = Instance.cameraSize;
        switch (mode)
        {
            case CameraMode.Entrance:
                Instance.targetOffset = Instance.cameraOffsetEntrance;
                Instance.targetCameraSize = Instance.cameraSizeGame;
                Instance.targetCameraSize = Instance.cameraSizeEntrance;
                Instance.targetTransform = Instance.tankTransform;
                break;
            case CameraMode.Menu:
                Instance.targetOffset = Instance.cameraOffsetMenu;
                Instance.targetCameraSize = Instance.cameraSizeMenu;
                Instance.targetTransform = Instance.tankTransform;
                break;
            case CameraMode.Game:
                Instance.targetOffset = Instance.cameraOffsetGame;
                Instance.targetCameraSize = Instance.cameraSizeGame;
                Instance.targetTransform = Instance.tankTransform;
                break;
            case CameraMode.End:
                Instance.targetOffset = Instance.cameraOffsetGame;
                Instance.targetCameraSize = Instance.cameraSizeGame;
                Instance.targetTransform = Instance.tankTransform;
                break;
            // EnemyIntro leaves targetTransform as it was.
            case CameraMode.EnemyIntro:
                Instance.targetOffset = new Vector3(0f, 2f, 0f);
                Instance.targetCameraSize = Instance.cameraSizeMenu;
                break;
        }
        Instance.currentMode = mode;
        Instance.time = 0f;
    }

    public static void CenterOnEnemy(Vector3 position)
    {
        // The position is read by LateUpdate only while smartCamera is on.
        ChangeMode(CameraMode.EnemyIntro);
        Instance.enemyIntroPosition = position;
    }

    /// <summary>
    /// Runs from OnEnable, after Awake has set Instance and postProcessingBehaviour; quality 0
    /// picks the low profile, 1 the high one, and other values keep the current profile.
    /// </summary>
    public static void ApplySettings()
    {
        if (PersistentSingleton<GameManager>.Instance != null)
        {
            switch (PersistentSingleton<GameManager>.Instance.settings.PostProcessQuality)
            {
                case 0:
                    Instance.postProcessingBehaviour.profile = Instance.PostProcessProfileLow;
                    break;
                case 1:
                    Instance.postProcessingBehaviour.profile = Instance.PostProcessProfileHigh;
                    break;
            }
            Instance.FilmEffectObject.SetActive(PersistentSingleton<GameManager>.Instance.settings.FilmEffect == 1);
        }
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Loops for about 0.5 s of unscaled time, writing the bloom field into the active profile each
    /// frame.
    /// </summary>
    IEnumerator ChangeBloom(float finalIntensity)
    {
        float t = 0f;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * 2f;
            postProcessingBehaviour.profile.bloom.settings = bloom;
            yield return null;
        }
    }

    /// <summary>
    /// Weaker requests are ignored so a running stronger shake isn't cut short; the current
    /// rotation becomes the base for the jitter.
    /// </summary>
    public static void Shake(float shake_decay, float shakeIntensity)
    {
        if (shakeIntensity < Instance.shake_intensity)
            return;
        Instance.originRotation = Instance.transform.rotation;
        Instance.shake_intensity = shakeIntensity;
        Instance.shake_decay = shake_decay;
        Instance.shake_direction = Vector2.zero;
    }

    /// <summary>
    /// Replaces any running shake without comparing strength.
    /// </summary>
    public static void Shake(Vector2 direction, float shake_decay, float shakeIntensity)
    {
        Instance.originRotation = Instance.transform.rotation;
        Instance.shake_intensity = shakeIntensity;
        Instance.shake_decay = shake_decay;
        Instance.shake_direction = direction;
    }

    public static void StopShake()
    {
        // Leaves a tiny intensity for the current decay to wear off, after which rotation eases
        // back to identity.
        Instance.shake_intensity = 0.010f;
    }

    /// <summary>
    /// Waits for any running transition and one more frame; fading in runs TransitionAmount from -1
    /// to 0 at 3 per second, about 0.33 s, then hides the effect, while fading out runs it up to 1
    /// and leaves the effect on.
    /// </summary>
    IEnumerator TransitionEffectCoroutine(bool inTransition)
    {
        while (isTransitioning)
            yield return null;

        isTransitioning = true;
        yield return null;
        TransitionImageEffect.enabled = true;
        if (inTransition)
        {
            TransitionImageEffect.TransitionAmount = -1f;
            while (TransitionImageEffect.TransitionAmount < 0f)
            {
                TransitionImageEffect.TransitionAmount = Mathf.Clamp(TransitionImageEffect.TransitionAmount + Time.deltaTime * 3f, -1f, 0f);
                yield return null;
            }
            TransitionImageEffect.enabled = false;
        }
        else
        {
            while (TransitionImageEffect.TransitionAmount < 1f)
            {
                TransitionImageEffect.TransitionAmount = Mathf.Clamp(TransitionImageEffect.TransitionAmount + Time.deltaTime * 3f, 0f, 1f);
                yield return null;
            }
        }
        isTransitioning = false;
    }

    public void TransitionEffectOut()
    {
        StartCoroutine(TransitionEffectCoroutine(false));
    }

    public void TransitionEffectIn()
    {
        StartCoroutine(TransitionEffectCoroutine(true));
    }

    #endregion

    [HideInInspector]
    public bool isTransitioning = false;
    PostProcessingBehaviour postProcessingBehaviour;
    BloomModel.Settings bloom;
    public TransitionImageEffect TransitionImageEffect;
    Quaternion tempQuaternion;

    public void DisablePostProcess()
    {
        // Toggles post-processing, so each call flips it on or off.
        postProcessingBehaviour.enabled = !postProcessingBehaviour.enabled;
    }
}
