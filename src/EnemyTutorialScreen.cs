/*
 * Pauses play to introduce an enemy: it locks input, stops time, hides the HUD and foreground
 * camera, centres the camera on the enemy and shows its name and description from the enemy
 * manager's data. While shown, a highlight follows the enemy, and the continue button undoes each
 * of those steps once a short delay has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyTutorialScreen : UIScreen
{
    public Image highlightImage;
    public Text headerText;
    public Text descriptionText;
    Enemy enemy;
    float timeShowed;


    public void ShowEnemyInfo(Enemy enemy)
    {
        this.enemy = enemy;
        InputManager.Lock();
        Time.timeScale = 0f;
        ScreenManager.ShowScreen<EnemyTutorialScreen>();
        ScreenManager.GetScreen<HUDScreen>().gameObject.SetActive(false);

        // Hide the foreground camera.
        CameraScript.Instance.ForegroundCamera.gameObject.SetActive(false);

        // If there is an enemy, center it on the screen before showing it.
        if (enemy != null)
        {
            highlightImage.transform.position = enemy.lastPosition;
            CameraScript.CenterOnEnemy(enemy.lastPosition);
            headerText.text = Singleton<EnemyManager>.Instance.enemyDataDict[enemy.enemyType].Name;
            descriptionText.text = Singleton<EnemyManager>.Instance.enemyDataDict[enemy.enemyType].Description;
        }

        // Unscaled time is used because timeScale is now zero, so scaled Time.time would not
        // advance and the delay in OnButton_Continue could never elapse.
        timeShowed = Time.unscaledTime;
        AudioManager.PlaySound("ui_pause", false);
    }

    public void Update()
    {
        // Keeps the highlight half a unit above the enemy's last position every frame.
        if (enemy != null)
            highlightImage.transform.position = enemy.lastPosition + new Vector3(0f, 0.5f, 0f);
    }

    public void OnButton_Continue()
    {   
        // So that the button doesn't get instantly pressed.
        if (Time.unscaledTime > timeShowed + 0.75f)
        {
            InputManager.ReleaseAllLocks();
            Time.timeScale = 1f;
            ScreenManager.HideScreen<EnemyTutorialScreen>();
            CameraScript.ChangeMode(CameraScript.CameraMode.Game);
            ScreenManager.GetScreen<HUDScreen>().gameObject.SetActive(true);
            CameraScript.Instance.ForegroundCamera.gameObject.SetActive(true);
        }
    }

    public void SetEnemyLayer(Transform enemyTransform, string layerName, int order)
    {
        // Applies the sorting layer to every RenderAs2D below the transform: each takes a
        // Z-derived order, shifts it by order, then is re-applied with orderFormZ off.
        RenderAs2D [] elements = enemyTransform.GetComponentsInChildren<RenderAs2D>();
        foreach(RenderAs2D element in elements)
        {
            element.sortingLayerName = layerName;
            element.orderFormZ = true;
            element.UpdateRenderOrder();
            element.sortingOrder += order;
            element.orderFormZ = false;
            element.UpdateRenderOrder();
        }
    }

    public override void Hide()
    {
        base.Hide();
        AudioManager.PlaySound("ui_btn_press", false);
    }
}
