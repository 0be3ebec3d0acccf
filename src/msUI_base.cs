/*
 * Drives tabs and windows through Animator "close" triggers. Start shows this object only if it is
 * the default tab. The public methods open targetWindow or close it, its animated descendants, or
 * this object's siblings.
 */
using UnityEngine;

public class msUI_base : MonoBehaviour
{
    public GameObject targetWindow;
    public bool isDefaultTab;

    void Start ()
    {
        gameObject.SetActive(isDefaultTab);
    }

    void Update ()
    {
		
	}


    public void closeWindow ()
    {
        gameObject.SetActive(false);
    }

    public void closeTargetWindow()
    {
        targetWindow.GetComponent<Animator>().SetTrigger("close");
    }

    public void showTrgetWindow()
    {
        targetWindow.SetActive(true);
    }


    public void closeChildren()
    {
        Animator[] children = targetWindow.GetComponentsInChildren<Animator>();
        foreach (Animator child in children)
        {
            Debug.Log("Closing " + child.gameObject.name);
            child.SetTrigger("close");
        }
    }

    public void closeSiblings()
    {
        // The search starts from the parent, so the parent's own Animator is triggered too; only
        // Animators on this object are skipped.
        Animator[] children = transform.parent.GetComponentsInChildren<Animator>();
        foreach (Animator child in children)
        {
            if (child.gameObject != this.gameObject)
            {
                child.SetTrigger("close");
            }
        }
    }

}
