/*
 * Drives the end screen. Once Game_Handler.GameOver is set, it refills every label each frame from
 * the portal and UIScore's statics, pairing each count with the points it earned. CleanUp resets
 * those statics, the game and camera flags, and the selection. It runs when this script starts and
 * again before the main menu loads, so a new run starts from zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WLscript : MonoBehaviour
{
    public Text textState, textEnergy, textSlimes, textStones, textWood, textUniqueTraits, textMutate, textKill, textScore;
    // Start is called before the first frame update
    void Start()
    {
        CleanUp();
    }

    public Button mainMenu;

    IBase iportal;

    void Update()
    {
        if (iportal == null)
        {
            // The lookup comes before the GameOver check so that Scores has a portal reference on
            // the same frame.
            iportal = GameObject.FindGameObjectWithTag("Portal").GetComponent<IBase>();
        }
        if (Game_Handler.GameOver)
        {
            Scores();
        }
    }

    string WinLoss()
    {
        if(Game_Handler.Winner)
        {
            return "You Win!";
        } else
        {
            return "You Lose!";
        }
    }

    void Scores()
    {
        textState.text = WinLoss();
        textEnergy.text = Energy(iportal.hasEnergy());
        textSlimes.text = "Total Slimes: "+iportal.GetSlimeCount()+" For: "+(iportal.GetSlimeCount()*UIScore.slimeWeight);
        textStones.text = "Total Stones: "+ iportal.GetStoneAmount() + " For: " + (iportal.GetStoneAmount() * UIScore.stoneWeight);
        textWood.text = "Total Wood: "+ iportal.GetWoodAmount() + " For: " + (iportal.GetWoodAmount() * UIScore.woodWeight);
        // Converts trait points back to a count: 150 points at traitWeight 50 gives 3 traits.
        textUniqueTraits.text = "Total Traits: " + (UIScore.weightedUnlocked / UIScore.traitWeight) + " For: " + UIScore.weightedUnlocked;
        textMutate.text = "Mutations Forced: " + UIScore.mutateCount + " For: " + (UIScore.mutateCount * UIScore.mutateWeight);
        textKill.text = "Slime Killed: "+ UIScore.killCount + " For: " + (UIScore.killCount * UIScore.killWeight);
        textScore.text = "Final Score: " + UIScore.score;
    }

    string Energy(bool e)
    {
        if (e)
        {
            // Shows energy points here, though UIScore.score never adds them.
            return "Portal Powered: " + UIScore.EnergyWeight;
        } else
        {
            return "Portal Not Powered: 0";
        }
    }

    public void MainMenu()
    {
        // Static fields survive scene loads, so they are reset first to keep them from carrying
        // into the next run.
        CleanUp();
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    void CleanUp()
    {
        Game_Handler.Winner = false;
        Game_Handler.GameOver = false;
        UIScore.score = 0;
        UIScore.killCount = 0;
        UIScore.mutateCount = 0;
        UIScore.weightedUnlocked = 0;
        // Clears the full array length, all 26 slots.
        for (int i = 0; i < UIScore.unlockedTraits.Length; i++)
        {
            UIScore.unlockedTraits[i] = false;
        }
        CameraMove.cameraEnding = false;
        CameraMove.following = false;
        SelectorScript.selectedObject = null;
    }
}
