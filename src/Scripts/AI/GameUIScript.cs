/*
 * Manages the player's focus-point allocation and the kill and mutate actions. The four Up methods
 * each take one point from the unallocated pool, and the four Down methods each return one, all
 * through static fields that other scripts can read. Every frame Update rewrites the labels from
 * those statics, enables or disables buttons based on the current SelectorScript selection,
 * UIScore.score and two cooldown timers, and counts the timers down. KillSelected and
 * MutateSelected act on the selected object's IUnit, start their cooldowns and add to the UIScore
 * counters.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameUIScript : MonoBehaviour
{
    /// <summary>
    /// Within this class points only move one at a time between unalocFocusPoints and one category,
    /// so after Start the four categories plus the unallocated count add up to totalFocusPoints.
    /// </summary>
    public static int totalFocusPoints;
    public static int unalocFocusPoints;
    public static int stoneFocusPoints;
    public static int woodFocusPoints;
    public static int exploreFocusPoints;
    public static int breedFocusPoints;

    private int startingPoints = 10;

    /// <summary>
    /// Cooldowns in seconds. Zero means ready, and CanKill and CanMutate require exactly zero.
    /// </summary>
    private float timerKill;
    private float timerMutate;

    [SerializeField] private Sprite disabledButton;
    [SerializeField] private Sprite enabledButton;

    [SerializeField] private Button unselect;
    [SerializeField] private Button mutate;
    [SerializeField] private Button kill;
    [SerializeField] private Button stoneUp;
    [SerializeField] private Button stoneDown;
    [SerializeField] private Button woodUp;
    [SerializeField] private Button woodDown;
    [SerializeField] private Button exploreUp;
    [SerializeField] private Button exploreDown;
    [SerializeField] private Button breedUp;
    [SerializeField] private Button breedDown;

    [SerializeField] private Text pointTotalText;
    [SerializeField] private Text stoneText;
    [SerializeField] private Text woodText;
    [SerializeField] private Text exploreText;
    [SerializeField] private Text breedText;
    [SerializeField] private Text mutateTimerText;
    [SerializeField] private Text killTimerText;

    public GameObject infoPanel;

    [SerializeField] private Button popUp;
    [SerializeField] private Text popUpText;


    // Start is called before the first frame update
    void Start()
    {
        // Static fields keep their values across scene loads, so Start resets the pool to ten
        // unallocated points and empties every category.
        totalFocusPoints = startingPoints;
        unalocFocusPoints = startingPoints;
        stoneFocusPoints = 0;
        woodFocusPoints = 0;
        exploreFocusPoints = 0;
        breedFocusPoints = 0;
    }

    public void StoneUp()
    {
        // A point is taken only if one is free, so with 0 unallocated the click does nothing. The
        // other Up methods follow the same pattern, and each Down method mirrors it by refusing to
        // go below zero.
        if (unalocFocusPoints > 0)
        {
            unalocFocusPoints -= 1;
            stoneFocusPoints += 1;
        }
    }

    public void StoneDown()
    {
        if (stoneFocusPoints > 0)
        {
            stoneFocusPoints -= 1;
            unalocFocusPoints += 1;
        }
    }

    public void WoodUp()
    {
        if (unalocFocusPoints > 0)
        {
            unalocFocusPoints -= 1;
            woodFocusPoints += 1;
        }
    }

    public void WoodDown()
    {
        if (woodFocusPoints > 0)
        {
            woodFocusPoints -= 1;
            unalocFocusPoints += 1;
        }
    }

    public void ExploreUp()
    {
        if (unalocFocusPoints > 0)
        {
            unalocFocusPoints -= 1;
            exploreFocusPoints += 1;
        }
    }

    public void ExploreDown()
    {
        if (exploreFocusPoints > 0)
        {
            exploreFocusPoints -= 1;
            unalocFocusPoints += 1;
        }
    }

    public void BreedUp()
    {
        if (unalocFocusPoints > 0)
        {
            unalocFocusPoints -= 1;
            breedFocusPoints += 1;
        }
    }

    public void BreedDown()
    {
        if (breedFocusPoints > 0)
        {
            breedFocusPoints -= 1;
            unalocFocusPoints += 1;
        }
    }

    public void Deselect()
    {
        // With no selection, the next Update hides the info panel and disables the unselect, kill
        // and mutate buttons.
        SelectorScript.selectedObject = null;
    }

    public void KillSelected()
    {
        // This needs a selection to exist; the kill button is only enabled while CanKill sees one.
        // Setting 30 starts the cooldown that Update counts down.
        SelectorScript.selectedObject.GetComponent<IUnit>().Die();
        timerKill = 30;
        UIScore.killCount += 1;
    }

    public void MutateSelected()
    {
        // ForceMutate returns an index into infoScript.allTraits, or a negative value when no
        // mutation happened. Only a success starts the 10-second cooldown and counts toward
        // UIScore.mutateCount.
        int rand = SelectorScript.selectedObject.GetComponent<IUnit>().ForceMutate();
        if (rand >= 0)
        {
            timerMutate = 10;
            UIScore.mutateCount += 1;
            popUp.gameObject.SetActive(true);
            popUpText.text = "New: " + infoScript.allTraits[rand];
        }
        else
        {
            popUp.gameObject.SetActive(true);
            popUpText.text = "Not Mutatable!";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Labels are rebuilt every frame from the statics, so changes made by any script appear
        // without notification; for example, 7 free of 10 reads "Focus Points: 7/10".
        pointTotalText.text = "Focus Points: " + unalocFocusPoints.ToString() + "/" + totalFocusPoints.ToString();
        stoneText.text = stoneFocusPoints.ToString() + " Gather Stone";
        woodText.text = woodFocusPoints.ToString() + " Gather Wood";
        exploreText.text = exploreFocusPoints.ToString() + " Exploration";
        breedText.text = breedFocusPoints.ToString() + " Population";
        if(SelectorScript.selectedObject == null)
        {
            unselect.image.sprite = disabledButton;
            unselect.enabled = false;

            infoPanel.SetActive(false);
        }
        else
        {
            unselect.enabled = true;
            unselect.image.sprite = enabledButton;

            infoPanel.SetActive(true);
        }

        if (CanKill())
        {
            kill.image.sprite = enabledButton;
            kill.enabled = true;
        }
        else
        {
            kill.enabled = false;
            kill.image.sprite = disabledButton;
        }

        if (CanMutate())
        {
            mutate.image.sprite = enabledButton;
            mutate.enabled = true;
        }
        else
        {
            mutate.enabled = false;
            mutate.image.sprite = disabledButton;
        }

        // Counts down by frame time and shows whole seconds, so 29.7 displays as "29 sec". The
        // frame that crosses zero leaves a small negative value, which the else branch snaps to
        // exactly 0 so that CanKill's equality test can pass. While idle, the label shows the full
        // cooldown.
        if (timerKill > 0)
        {
            timerKill -= Time.deltaTime;
            killTimerText.text = Mathf.FloorToInt(timerKill).ToString() + " sec";
        }
        else
        {
            timerKill = 0;
            killTimerText.text = "30 sec";
        }

        // Uses the same countdown scheme as the kill timer, with a 10-second cooldown.
        if (timerMutate > 0)
        {
            timerMutate -= Time.deltaTime;
            mutateTimerText.text = Mathf.FloorToInt(timerMutate).ToString() + " sec";
        }
        else
        {
            timerMutate = 0;
            mutateTimerText.text = "10 sec";
        }
    }

    private bool CanKill()
    {
        // Kill needs the cooldown finished, a score of at least 100 and a selected object. This
        // check is also what stops KillSelected from running with no selection.
        if(timerKill == 0 && UIScore.score >= 100 && SelectorScript.selectedObject != null)
        {
            return true;
        }
        return false;
    }

    private bool CanMutate()
    {
        // Mutate has the same conditions, except that the score threshold is 50.
        if (timerMutate == 0 && UIScore.score >= 50 && SelectorScript.selectedObject != null)
        {
            return true;
        }
        return false;
    }

    public void disablePopUp()
    {
        // Hides the message panel that MutateSelected opens.
        popUp.gameObject.SetActive(false);
    }
}
