/*
 * Starts the camera centred on the Portal-tagged object. It then pans with the Horizontal and
 * Vertical axes at movementSpeed units per second within fixed bounds. The static following flag
 * makes the camera track SelectorScript's selection until the player pans. cameraEnding, once set,
 * pins the camera to the portal and ignores input.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [SerializeField]
    Vector3 movement;

    [SerializeField]
    public float movementSpeed = 3;

    [SerializeField]
    private bool once = true;

    public static bool following;
    public static bool cameraEnding;

    GameObject portal;

    float minx = -267;
    float miny = -270;
    float maxx = 246;
    float maxy = 270;

    // Update is called once per frame
    void Update()
    {
        // The portal is looked up on the first Update, and that reference is reused for the ending
        // view.
        if (once)
        {
            portal = GameObject.FindGameObjectWithTag("Portal");
            this.transform.position = new Vector3(portal.transform.position.x, portal.transform.position.y, this.transform.position.z);
            once = false;
        }

        if (cameraEnding)
        {
            this.transform.position = new Vector3(portal.transform.position.x, portal.transform.position.y, this.transform.position.z);
            return;
        }

        movement = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0) * movementSpeed * Time.deltaTime;

        // At a bound, only motion further outward is cancelled, so the player can still pan back.
        // The last step can overshoot slightly: from x = -266.9, a step of -0.5 reaches -267.4
        // before panning stops.
        if(this.transform.position.x <= minx && Input.GetAxis("Horizontal")<=0)
        {
            movement.x = 0;
        }else if(this.transform.position.x >= maxx && Input.GetAxis("Horizontal")>=0)
        {
            movement.x = 0;
        }

        if (this.transform.position.y <= miny && Input.GetAxis("Vertical")<=0)
        {
            movement.y = 0;
        }
        else if (this.transform.position.y >= maxy && Input.GetAxis("Vertical")>=0)
        {
            movement.y = 0;
        }

        this.transform.position += movement;

        // Any nonzero pan cancels following. Otherwise, while following, the camera jumps onto the
        // selected object's position each frame.
        if(movement!= new Vector3(0,0,0) && following == true)
        {
            following = false;
        }else if (following && SelectorScript.selectedObject != null)
        {
            this.transform.position = new Vector3(SelectorScript.selectedObject.transform.position.x, SelectorScript.selectedObject.transform.position.y, this.transform.position.z);
        }
    }
}
