/*
 * Persistent on-screen log. The first instance survives scene loads, and later copies destroy
 * themselves. Print clones the hidden template text under the container with a running number and
 * keeps at most 64 lines, removing the oldest first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour
{
    public Transform messageContainer;
    public Text messageObject;

    static Console _instance;
    public static Console Instance { get { return _instance; } }

    List<Text> messageList;

    int counter;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;

        messageObject.gameObject.SetActive(false);
        messageList = new List<Text>();
        DontDestroyOnLoad(this.gameObject);
    }

    void AddMessage(string message)
    {
        Text m = Instantiate(messageObject, messageContainer);
        m.text = "[" + counter + "] " + message;
        m.gameObject.SetActive(true);
        messageList.Add(m);

        // The counter keeps rising after trimming. For example, the 65th message, [64], removes
        // [0].
        if (messageList.Count > 64)
        {
            Destroy(messageList[0].gameObject);
            messageList.RemoveAt(0);
        }

        counter++;
    }

    public static void Print(string message)
    {
        // Messages are dropped when no console exists or its object is inactive.
        if (Instance != null && Instance.gameObject.activeSelf)
        {
            Instance.AddMessage(message);
        }
    }
}
