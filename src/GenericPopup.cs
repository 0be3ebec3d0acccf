/*
 * Self-destroying message popup: Set fills header and message, adds a Yes button when onYes is
 * given and always a second button labelled Ok or No, gives the popup a small random tilt and
 * offset, and shows it. Every button ends by calling Back, which hides the popup, and OnHidden
 * then destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GenericPopup : UIScreen
{
    public Text headerText;
    public Text messageText;
    public Transform buttonContainer;
    public Button buttonPrefab;
    public float randomRotation = 40f;
    public float randomPosition = 1f;

    public void Set(string header, string message, UnityEngine.Events.UnityAction onYes = null, UnityEngine.Events.UnityAction onNo = null)
    {
        headerText.text = header;
        messageText.text = message;

        if (onYes != null)
        {
            Button nextButton = Instantiate<Button>(buttonPrefab, buttonContainer, false);
            nextButton.GetComponentInChildren<Text>().text = "Yes";
            nextButton.onClick.AddListener(onYes);
            // Back is added after onYes, so it is invoked after the callback.
            nextButton.onClick.AddListener(Back);
        }

        Button backButton = Instantiate<Button>(buttonPrefab, buttonContainer, false);

        if (onNo != null) 
        {
            backButton.onClick.AddListener(onNo);
        }

        // When we received no action, it's most likely 'Ok' (InfoScreen)
        if (onNo == null && onYes == null)
        {
            backButton.GetComponentInChildren<Text>().text = "Ok";
        }
        else
        {
            backButton.GetComponentInChildren<Text>().text = "No";
        }

        backButton.onClick.AddListener(Back);
        // With randomRotation 40 the tilt is picked between -20 and 20 degrees; the offset
        // likewise spans half of randomPosition each way.
        transform.Rotate(new Vector3(0, 0, Random.Range(-randomRotation / 2f, randomRotation / 2f)));
        transform.Translate(new Vector3(Random.Range(-randomPosition / 2f, randomPosition / 2f), Random.Range(-randomPosition / 2f, randomPosition / 2f), 0));
        Show();
    }

    public override void Back()
    {
        Hide(); 
        base.Back();
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        Destroy(gameObject);
    }
}
