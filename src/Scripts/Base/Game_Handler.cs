/*
 * Polls the base on the Portal-tagged object each frame for a win or a loss. The win and lose
 * flags stay set once raised, and the static GameOver flag lets the end sequence run only once.
 * That sequence stores the result in Winner, shows the end canvas, halts every slime, and tells
 * CameraMove to centre on the portal. Win is checked first, so it takes precedence if both happen
 * in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Handler : MonoBehaviour
{
    [SerializeField]
    private bool win;
    [SerializeField]
    private bool lose;
    [SerializeField]
    public static bool Winner;
    [SerializeField]
    public static bool GameOver;

    public Canvas WLScreene;

    private IBase iportal;

    void Update()
    {
        // The portal is fetched on the first Update and then cached.
        if (iportal == null)
        {
            iportal = GameObject.FindGameObjectWithTag("Portal").GetComponent<IBase>();
        }
        if (iportal.WinCheck())
        {
            
            win = true;
        }
        if (iportal.LoseCheck())
        {
            
            lose = true;
        }
        if (win && !GameOver)
        {
            Winner = true;
            GameOver = true;
            WLScreene.enabled = true;
            StopSlimes();
            CenterOnBase();
        }
        if (lose && !GameOver)
        {
            Winner = false;
            GameOver = true;
            WLScreene.enabled = true;
            StopSlimes();
            CenterOnBase();
        }
    }

    void StopSlimes(){
        GameObject[] allSlimes = GameObject.FindGameObjectsWithTag("Slime");
        foreach (GameObject i in allSlimes)
        {
            i.GetComponent<SlimeAI>().EndMission();
        }
    }

    void CenterOnBase()
    {
        CameraMove.cameraEnding = true;
    }

}
