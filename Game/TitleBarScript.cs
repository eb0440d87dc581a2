using UnityEngine;

/// <summary>
/// Every Unity callback here is empty, so the component adds no behaviour.
/// </summary>
public class TitleBarScript : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{		
	}
	
	// Use this for initialization
	void Start()
	{	
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
