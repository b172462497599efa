/*
 * Holds the base's stone and wood stock and its energy flag, and decides win and loss. Stock
 * changes through the increase and decrease methods, and installEnergy sets the flag. WinCheck
 * needs both goals met plus energy. LoseCheck fires when at most one Slime-tagged object remains.
 * Every frame, BaseSpriteUpdate turns the combined progress into an animation stage, and Update
 * forwards that stage to the Animator.
 */
using UnityEngine;


public class Base : MonoBehaviour, IBase
{

    [SerializeField]
    private int stoneCurrent;
    [SerializeField]
    private int woodCurrent;
    [SerializeField]
    private bool energyCurrent;

    /// <summary>
    /// The goals are static, so every Base shares them, and the thresholds in BaseSpriteUpdate
    /// scale with them.
    /// </summary>
    [SerializeField]
    public static int stoneGoal = 100;
    [SerializeField]
    public static int woodGoal = 100;

    private Animator animator;
    [SerializeField]
    private int animNumb;

    public bool enoughWood()
    {
        // Reaching the goal also trims the stock down to the goal, so 105 wood with a goal of 100
        // becomes 100. Because WinCheck short-circuits, wood is only checked and trimmed once
        // stone has reached its goal.
        if (woodCurrent >= woodGoal)
        {
            woodCurrent = woodGoal;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool enoughStone()
    {
        if (stoneCurrent >= stoneGoal)
        {
            stoneCurrent = stoneGoal;
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool hasEnergy()
    {
        if (energyCurrent)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void increaseWood(int w)
    {
        woodCurrent += w;
    }

    public void decreaseWood(int w)
    {
        woodCurrent -= w;
        // Stock stops at zero, so removing 8 from 5 leaves 0.
        if (woodCurrent < 0)
        {
            woodCurrent = 0;
        }
    }

    public int GetWoodAmount()
    {
        return woodCurrent;
    }

    public void increaseStone(int s)
    {
        stoneCurrent += s;
    }

    public void decreaseStone(int s)
    {
        stoneCurrent -= s;
        if (stoneCurrent < 0)
        {
            stoneCurrent = 0;
        }
    }

    public int GetStoneAmount()
    {
        return stoneCurrent;
    }

    public void installEnergy()
    {
        energyCurrent = true;
    }

    public bool WinCheck()
    {
        if (enoughStone() && enoughWood() && hasEnergy())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool LoseCheck()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive slimes are not counted.
        // One slime or none counts as a loss.
        if (GetSlimeCount() <= 1)
        {
            return true;
        }
        return false;
    }

    public int GetSlimeCount()
    {
        GameObject[] allSlimes = GameObject.FindGameObjectsWithTag("Slime");
        return allSlimes.Length;
    }

    void BaseSpriteUpdate()
    {
        // The stage depends on stone plus wood against the combined goal: 4 on a win, 3 from 80%,
        // 2 from 40%, 1 from 5%, otherwise 0. With goals of 100 each, the cut-offs are 160, 80 and
        // 10, so 50 stone and 40 wood gives stage 2. Full stock without energy stays at stage 3.
        if (WinCheck())
        {
            animNumb = 4;
            return;
        }

        if (!WinCheck() &&(stoneCurrent + woodCurrent) >= ((stoneGoal + woodGoal) * 0.8f))
        {
            animNumb = 3;
            return;
        }

        if ((stoneCurrent + woodCurrent) < ((stoneGoal + woodGoal) * 0.8f) && (stoneCurrent + woodCurrent) >= ((stoneGoal + woodGoal) * 0.4f))
        {
            animNumb = 2;
            return;
        }

        if ((stoneCurrent + woodCurrent) < ((stoneGoal + woodGoal) * 0.4f) && (stoneCurrent + woodCurrent) >= ((stoneGoal + woodGoal) * 0.05f))
        {
            animNumb = 1;
            return;
        }

        if ((stoneCurrent + woodCurrent) < ((stoneGoal + woodGoal) * 0.05f))
        {
            animNumb = 0;
        }
    }

    private void Awake()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        BaseSpriteUpdate();
        // The Animator parameter is only written when the stage changes.
        if (animNumb != animator.GetInteger("AnimationState"))
        {
            animator.SetInteger("AnimationState", animNumb);
        }
    }
}
