using UnityEngine;

public class ForceFreezeRigidbody : MonoBehaviour
{
    private Rigidbody2D rb;
    private Vector3 startingPosition;

	// Use this for initialization
	void Start ()
    {
        rb = GetComponent<Rigidbody2D>();
        startingPosition = rb.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
    {
        rb.transform.localPosition = startingPosition;
	}
}
