/*
 * Turns press, drag and release on a front-end item into table scrolling. Dragging sends
 * scrollTable with the vertical movement up the hierarchy and plays the scroll sound at most every
 * 0.15 s. A quick tap sends Up or Down depending on where it started. Positions come from a ray
 * through uiCamera onto the z = 0 plane, or from raw mouse coordinates when there is no camera.
 */
using UnityEngine;

public class HiScoreTableDragScript : FrontEndItem
{
    [HideInInspector]
    public Camera uiCamera;
    public AudioClip scrollSound;
    public AudioClip jumpSound;
    Plane plane = new Plane(new Vector3(0,0,-1),Vector3.zero);
    Vector3 startPos = new Vector3();
    Vector3 endPos = new Vector3();
    Vector3 lastPos = new Vector3();
    Vector3 delta = new Vector3();
    [HideInInspector]
    float downTime;
    float audioDelay;
    bool bScrolled;

    public Vector3 getPosition()
    {
        if(uiCamera!=null)
        {
            Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);

            float enter = 0.0f;

            plane.Raycast(ray, out enter);

            return ray.GetPoint(enter);
        }
        else return Input.mousePosition;
    }
    
    public override void OnPressed()
    {
        startPos = getPosition();
        lastPos = startPos;
        downTime = 0;
        audioDelay = 0;
        bScrolled = false;
        base.OnPressed();
    }

    public override void OnDrag()
    {
        Vector3 pos = getPosition();
        delta = pos - lastPos;
        // lastPos only advances when a scroll is sent, so moves of 5 units or less accumulate
        // until they pass the threshold.
        if(delta.y > 5 || delta.y < -5)
        {
            if(scrollSound!=null && audioDelay < 0)
            {
                AudioSource.PlayClipAtPoint(scrollSound, Vector3.zero);
                audioDelay = 0.15f;
            }
            this.SendMessageUpwards("scrollTable",delta);
            lastPos = pos;
            bScrolled = true;
        }

        downTime+=Time.deltaTime;
        audioDelay -= Time.deltaTime;

        base.OnDrag();
    }

    public override void OnReleased()
    {
        // A tap means no scroll and less than 0.5 s held. downTime grows only in OnDrag.
        if(bScrolled == false && downTime < 0.5f)
        {
            // Shifts the press point down by half the screen height before comparing it with this
            // object's y. With a height of 800, a press at y 500 compares 100.
            startPos.y -= Screen.height/2;
            if(startPos.y > transform.position.y)
            {
                if(jumpSound!=null)
                    AudioSource.PlayClipAtPoint(jumpSound, Vector3.zero);
                this.SendMessageUpwards("Up");
            }
            else if(startPos.y <= transform.position.y)
            {
                if(jumpSound!=null)
                    AudioSource.PlayClipAtPoint(jumpSound, Vector3.zero);
                this.SendMessageUpwards("Down");
            }
        }
        endPos = getPosition();
        base.OnReleased();
    }
}
