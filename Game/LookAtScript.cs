using UnityEngine;

/// <summary>
/// Camera might look at game objects not within the camera's view. This script should be used to more accurately rotate the camera towards the target.
/// </summary>
[ExecuteInEditMode]
public class LookAtScript : MonoBehaviour {
    // The target in which we want to look towards
    public Transform target;
    

    /// <summary>
    /// This runs in edit mode as well, so the rotation follows the target in the scene view without
    /// playing.
    /// </summary>
    void Update() {
        if (target != null) {
            Vector3 dir;

            dir = target.position - transform.position;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
