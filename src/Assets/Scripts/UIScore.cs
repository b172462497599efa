/*
 * Keeps the run's score in static fields that the end screen reads. Each frame, it marks every
 * trait held by any Slime-tagged unit as unlocked and turns those traits into trait points. It
 * then sums the weighted slime, stone and wood counts from the portal and subtracts penalties for
 * kills and forced mutations.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour
{
    //track action count
    public static int score;
    public static int killCount = 0;
    public static int mutateCount = 0;
    public static bool[] unlockedTraits = new bool[26];

    //weights
    public static int slimeWeight=20, woodWeight=10, stoneWeight=10, traitWeight=50, EnergyWeight=100, killWeight=100, mutateWeight=50, weightedUnlocked=0;
    public Text scoreText;
    IBase iportal;

    private void Awake()
    {
        // Clears trait indexes 0 to 24 when this component wakes.
        for (int i = 0; i < 25; i++)
        {
            unlockedTraits[i] = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //record every trait held by an active slime as unlocked
        foreach(GameObject s in GameObject.FindGameObjectsWithTag("Slime"))
        {
            IUnit unit = s.GetComponent<IUnit>();
            if (unit != null)
            {
                for (int i = 0; i < 25; i++)
                {
                    if (unit.GetTrait(i))
                    {
                        unlockedTraits[i] = true;
                    }
                }
            }
        }

        int x = 0;
        //weight unique traits in array
        for (int i = 0; i < 25; i++)
        {
            if (unlockedTraits[i])
            {
                x += traitWeight;
            }
        }

        // weightedUnlocked keeps the largest trait total seen, so trait points never drop within a
        // run.
        if (x > weightedUnlocked)
        {
            weightedUnlocked = x;
        }

        if (iportal!=null)
        {
            // For example, 3 slimes, 2 stone, 5 wood, 2 traits and 1 kill give 60+20+50+100-100 =
            // 130. EnergyWeight is not part of this sum.
            score = (iportal.GetSlimeCount()*slimeWeight)+(iportal.GetStoneAmount()*stoneWeight)+(iportal.GetWoodAmount()*woodWeight)+weightedUnlocked-(killCount*killWeight)-(mutateCount*mutateWeight);
            scoreText.text = "Score: " + score;
        } else
        {
            // Until the portal is found, the score and its text stay unchanged for that frame.
            iportal = GameObject.FindGameObjectWithTag("Portal").GetComponent<IBase>();
        }
    }
}
