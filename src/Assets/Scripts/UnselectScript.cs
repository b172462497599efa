using UnityEngine;
using UnityEngine.UI;

public class UnselectScript : MonoBehaviour
{
    [SerializeField]
    Button unselect;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (SelectorScript.selectedObject == null)
        {
            // A disabled Button component stays visible but ignores clicks while nothing is
            // selected.
            unselect.enabled = false;
        }
        else
        {
            unselect.enabled = true;
        }
    }

    /// <summary>
    /// Clearing the static makes SelectorScript stop following on its next Update.
    /// </summary>
    public void Deselect()
    {
        SelectorScript.selectedObject = null;
    }
}
