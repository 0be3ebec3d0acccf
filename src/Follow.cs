using UnityEngine;

public class Follow : MonoBehaviour
{
	public Vector3 offset;
	public Vector3 axes;
    public Transform followTransform;
	private Transform transform;
	private bool initialized;

	private bool destroy = true;

	private Vector3 tmp;

	void Awake()
	{
		transform = gameObject.transform;
		if (followTransform != null) 
		{
			initialized = true;
		}
	}

	public void Initialize(Transform followObject, Vector3 offset, Vector3 axes, bool destroy = true)
	{
		followTransform = followObject;
		initialized = true;
		this.axes = axes;
		this.offset = offset;
		this.destroy = destroy;
	}

	void FixedUpdate()
	{
        if(initialized)
        {
            if(followTransform != null)
            {
                tmp = followTransform.position;
                if(axes.x == 0)
                    tmp.x = 0;
                if(axes.y == 0)
                    tmp.y = 0;
                transform.position = tmp + offset;
            }
            else if(destroy)
            {
                Destroy(gameObject);
            }
        }
	}
}
