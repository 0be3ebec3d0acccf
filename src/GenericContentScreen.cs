/*
 * Popup showing a copy of a given prefab; once hidden it drops the popup manager's last page and
 * destroys itself, copy included.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GenericContentScreen : UIScreen
{
    GameObject currentContent;
    public float randomRotation = 40f;
    public float randomPosition = 1f;

    public void Set(GameObject content)
    {
        currentContent = Instantiate<GameObject>(content, transform);
        currentContent.SetActive(true);
        Show();
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        PopupManager.Instance.RemoveLastPage();
        Destroy(gameObject);
    }
}
