/*
 * Copies the game and user names set in the inspector into the static Globals fields, but only for
 * the first instance to wake.
 */
using UnityEngine;

public class GlobalsScript : MonoBehaviour {
    /// <summary>
    /// Global Variables
    /// </summary>
    //Change these as appropriate
    [SerializeField]
    private string m_GameName = "unknown";
    
    [SerializeField]
    private string m_UserName = "Enter Name";

    [SerializeField]
    private float m_referenceScreenWidth = 480;

    [SerializeField]
    private float m_referenceScreenHeight = 800;

    private static GlobalsScript instance = null;

    private void Awake() {
        // A later copy destroys its own GameObject, so Globals keeps the first instance's values.
        if (instance != null) {
            Destroy(gameObject);
        } else {
            instance = this;

            //Do all the setup stuff
            Globals.GameName = m_GameName;
            Globals.userName = m_UserName;
        }
    }

}
