using UnityEngine;

/// <summary>
/// Scrolls a row of items so the focused one moves toward target, with optional prev and next
/// buttons.
/// </summary>
[AddComponentMenu("CyraRel/Frontend/Item Focus")]
public class FrontEndItemFocus : MonoBehaviour {

	public FrontEndItem prevButton		= null;
	public FrontEndItem nextButton		= null;

	public GameObject[] items			= null;
	public GameObject target			= null;

	public int focusIndex				= 0;

	public bool autoSpace				= false;
	public Vector3 spacing				= new Vector3(0,0,0);

	[HideInInspector]
	public GameObject current 
	{
		get 
		{
			if (items != null)
			{
				if (focusIndex >= 0 && focusIndex < items.Length)
				{
					return items[focusIndex];
				}
			}
			return null;
		}
	} 

	int NumItems
	{
		get 
		{
			if (items != null)
			{
				return items.Length;
			}

			return 0;
		}
	}

	// Use this for initialization
	void Start () 
	{
		if (target == null)
		{
			target = gameObject;
		}

		// Speed 1.0 moves every item by the full gap so the focused item lands on target at once.
		scrollToFocus (1.0f);
		if (autoSpace) 
		{
			// Auto spacing lays items out from the first item's position after the initial scroll,
			// so items must hold at least one entry.
			Vector3 pos = items[0].transform.position;
			for (int index = 0; index < items.Length; ++index)
			{
				GameObject item = items[index];
				item.transform.position = pos;
				pos += spacing;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//update the buttons
		if (prevButton != null)
		{
			//if the scroller buttons not active enable if we have something
			//to scroll to
			if ((!prevButton.gameObject.activeSelf) && (focusIndex > 0))
			{
				prevButton.gameObject.SetActive(true);

				// The Pressed check only runs on the frame the button is re-shown, since it sits
				// inside the inactive-button branch.
				if (prevButton.Pressed)
				{
					focusIndex--;
				}
			}

			//if buttons are active and we don't have anything to scroll to
			//then disable it.
			if (prevButton.gameObject.activeSelf && (focusIndex == 0))
			{
				prevButton.gameObject.SetActive(false);
			}

		}

		if (nextButton != null)
		{

			if ((!nextButton.gameObject.activeSelf) && (focusIndex < (NumItems-1)))
			{
				nextButton.gameObject.SetActive (true);

				if (nextButton.Pressed)
				{
					focusIndex++;
				}
			}

			if (nextButton.gameObject.activeSelf && (focusIndex == (NumItems-1)))
			{
				nextButton.gameObject.SetActive (false);
			}
		}

		//do the current scroll
		scrollToFocus(0.2f);
	}

	void scrollToFocus(float fSpeed)
	{
		//do the scroll		
		if (current != null)
		{
			//calculate the scroll distance
			Vector3 diff 		= target.transform.position - current.transform.position;
			// Speed 0.2 closes a fifth of the remaining gap each frame, easing toward the focused
			// item.
			diff *=fSpeed;

			//apply it to all slots
			foreach (GameObject item in items)
			{
				item.transform.position += diff;
			}
		}
	}
	
	void OnPrevItem(FrontEndItem item)
	{
		//moves back an item in the scroller
		if (focusIndex > 0)
		{
			focusIndex--;
		}
	}
	
	void OnNextItem(FrontEndItem item)
	{
		//moves forward an item in the scroller
		if (focusIndex < (NumItems-1))
		{
			focusIndex++;
		}
	}
}
