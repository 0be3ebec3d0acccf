using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Do not destroy a GameObject when a level is restarted.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{

			DontDestroyOnLoad(gameObject);

	}
	
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
}
