using UnityEngine;

public class YesNoDialogScript : MonoBehaviour {
	private bool bResult;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Clears the answer each time the panel opens, so closing it without a button reads as no.
	/// </summary>
	void OnEnterPanel()
	{
		bResult = false;
	}
	
	void OnYes(FrontEndItem item)
	{
		bResult = true;
		
		item.goBack();
	}
	
	void OnNo(FrontEndItem item)
	{
		bResult = false;
		
		item.goBack();
	}

	// Getters and Setters
	public bool getResult() { return bResult; }
	public void clearResult() { bResult = false; }
}
