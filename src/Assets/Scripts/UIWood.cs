/*
 * Shows wood held against Base.woodGoal each frame. A frame without a cached reference instead
 * finds the Portal-tagged object and caches its IBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWood : MonoBehaviour
{

    public Text woodText;
    GameObject portal;
    IBase iportal;

    // Update is called once per frame
    void Update()
    {
        if (iportal != null)
        {
            woodText.text = "Wood: " + iportal.GetWoodAmount() + "/" + Base.woodGoal;
        }
        else
        {
            portal = GameObject.FindGameObjectWithTag("Portal");
            iportal = portal.GetComponent<IBase>();
        }
    }
}
