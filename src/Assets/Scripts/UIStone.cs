/*
 * Shows stones held against Base.stoneGoal each frame. A frame without a cached reference instead
 * finds the Portal-tagged object and caches its IBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStone : MonoBehaviour
{

    public Text stoneText;
    GameObject portal;
    IBase iportal;

    // Update is called once per frame
    void Update()
    {
        if (iportal != null)
        {
            stoneText.text = "Stones: " + iportal.GetStoneAmount() +"/"+ Base.stoneGoal;
        }
        else
        {
            portal = GameObject.FindGameObjectWithTag("Portal");
            iportal = portal.GetComponent<IBase>();
        }
    }
}
