/*
 * Shows each frame whether the portal is powered. A frame with no cached reference instead finds
 * the Portal-tagged object and caches its IBase, leaving the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnergy : MonoBehaviour
{

    public Text energyText;
    GameObject portal;
    IBase iportal;

    void Update()
    {
        if(iportal != null)
        {
            if(iportal.hasEnergy())
            {
                energyText.text = "Powered!";
            } else
            {
                energyText.text = "Not Powered";
            }
        } else
        {
            portal = GameObject.FindGameObjectWithTag("Portal");
            iportal = portal.GetComponent<IBase>();
        }
    }

}
