/*
 * Holds a score, a life count and an object reference in a ScriptableObject kept across scene
 * loads.
 */
using UnityEngine;


public class GameState : ScriptableObject
{
	public int Score;
	public int Lives;
	public GameObject FatalEnemy;
	
	void Awake ()
	{
		DontDestroyOnLoad(this);
	}
}
