/*
 * Lets callers read and set a checked flag and get its GameObject.
 */
using UnityEngine;

public interface IFrontEndTogglable {
	
	bool getChecked();
	void setChecked(bool mode);
	GameObject getGameObject();
}
