/*
 * Each frame, places this marker under the statically shared selected object and turns camera
 * following on. When nothing is selected, it turns following off and parks the marker once at (0,
 * 0, 2).
 */
using UnityEngine;

public class SelectorScript : MonoBehaviour
{
    public static GameObject selectedObject;
    public GameObject infoPanel;
    bool once, otherOnce;
    void Update()
    {
        if (selectedObject != null)
        {
            // Following is set only on the first frame of a selection, so a change to it elsewhere
            // is not overwritten while the selection lasts.
            if(once == false)
            {
                CameraMove.following = true;
                once = true;
            }
            otherOnce = false;
            // Sits one unit below the selected object in y, nudged slightly in z.
            transform.position = new Vector3(selectedObject.transform.position.x, selectedObject.transform.position.y-1, selectedObject.transform.position.z+0.001f);
        } else
        {
            CameraMove.following = false;
            once = false;
            if(otherOnce == false)
            {
                transform.position = new Vector3(0, 0, 2);
                otherOnce = true;
            }
        }
    }
}
