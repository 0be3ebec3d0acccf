/*
 * Drives a menu made of one base window and several sub windows, each carrying an Animator. Start
 * gathers all Animators into one list and hides every sub window. UIShowScreen activates the base
 * and the chosen sub window's parent, sends the close trigger to the other children of that
 * parent, and only then shows the chosen one. Closing takes two steps: a trigger starts the close
 * animation, and a coroutine deactivates the object once layer 0 reaches the state named closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class brivilia_ui : MonoBehaviour
{
    // Private members ---------------------------------------------

    private Animator windowBaseController;
    /// <summary>
    /// Holds the base window's Animator first, then the sub windows in array order. It is filled
    /// only in Start, so a UICloseAll call before Start finds it empty.
    /// </summary>
    private List<Animator> allWindowControllers = new List<Animator>();

    // Public members ----------------------------------------------

    public GameObject windowBase;
    public GameObject[] SubWindows;
    public string closeTriggerName = "close";

    // Implementation ----------------------------------------------

    //collects the controllers of all windows and sets initial state of all sub windows.
    void Start()
    {
        //base controller
        allWindowControllers.Add(windowBase.GetComponent<Animator>());

        //sub windows
        for (int i = 0; i < SubWindows.Length; ++i)
        {
            allWindowControllers.Add(SubWindows[i].GetComponent<Animator>());
        }

        foreach (GameObject sw in SubWindows)
        {
            sw.SetActive(false);
            sw.transform.localPosition = Vector3.zero;
        }
    }

    //make all windows go to state close
    public void UICloseAll()
    {
        foreach (Animator controller in allWindowControllers)
        {
            // Inactive windows get no trigger and no coroutine.
            if (controller.gameObject.activeSelf)
            {
                controller.SetTrigger(closeTriggerName);
                StartCoroutine(closeAfterCurrentAnimation(controller));
            }
        }
    }

    //make all window show the one at 'windowIndex' and close the rest.
    public void UIShowScreen(int windowIndex)
    {
        //enable root window
        windowBase.SetActive(true);

        //enable sub
        SubWindows[windowIndex].transform.parent.gameObject.SetActive(true);

        //close siblings
        closeSiblings(SubWindows[windowIndex]);

        //enable sub
        SubWindows[windowIndex].SetActive(true);
    }

    //ASSUMES THAT baseObject HAS A CONTROLLER
    private void closeSiblings(GameObject baseObject)
    {
        // Every child of the parent needs an Animator, the chosen one included, because c is
        // dereferenced before the comparison.
        foreach (Transform child in baseObject.transform.parent)
        {
            Animator c = child.gameObject.GetComponent<Animator>();

            //if not the base object close it
            if (c.gameObject != baseObject)
            {
                c.SetTrigger(closeTriggerName);
                StartCoroutine(closeAfterCurrentAnimation(c));
            }
        }
    }

    //Wait until the animation has run its course and make it inactive(disable it)
    IEnumerator closeAfterCurrentAnimation(Animator animator)
    {
        if (animator.gameObject.activeSelf == true)
        {
            // Polls once per frame. If layer 0 never enters closed, the object stays active and
            // the coroutine keeps running.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("closed"))
                yield return new WaitForEndOfFrame();

            animator.gameObject.SetActive(false);
        }
    }
}
