/*
 * Writes the portal's slime count to the label each frame. Until the Portal-tagged object's IBase
 * is cached, a frame only performs that lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlimeScript : MonoBehaviour
{

    public Text slimeText;
    GameObject portal;
    IBase iportal;

    // Update is called once per frame
    void Update()
    {
        if(iportal != null)
        {
            slimeText.text = "Slimes: " + iportal.GetSlimeCount();
        } else
        {
            portal = GameObject.FindGameObjectWithTag("Portal");
            iportal = portal.GetComponent<IBase>();
        }
    }
}
