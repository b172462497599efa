/*
 * Fills the unit information panel for whatever SelectorScript has selected. On each frame with a
 * selection, it fetches the object's IUnit and SlimeAI components and turns their numeric
 * objective, mood and inventory-type codes into labels through the helper methods. It then
 * rewrites the trait list. allTraits is a static table filled once in Awake; its index is the
 * trait id passed to IUnit.GetTrait, and GameUIScript reads it to name a newly mutated trait. With
 * no selection the texts keep their last values.
 */
using UnityEngine;
using UnityEngine.UI;

public class infoScript : MonoBehaviour
{

    private string[] loggedTraits = new string[16];

    public static string[] allTraits = new string[26];

    public Text[] traitText = new Text[16];

    public Text task;
    public Text mood;
    public Text speed;
    public Text inv;

    private int loggedIndex = 0;

    private IUnit unit;
    private SlimeAI unitAI;

    void Awake()
    {
        FillStrings();
    }

    // Update is called once per frame
    void Update()
    {
        if(SelectorScript.selectedObject != null)
        {
            // Components are fetched again every frame because the selection can change at any
            // time.
            unit = SelectorScript.selectedObject.GetComponent<IUnit>();
            unitAI = SelectorScript.selectedObject.GetComponent<SlimeAI>();

            task.text = "Task: " + ObjectiveToString(unitAI.GetObjective());
            mood.text = "Mood: " + MoodToString(unit.GetMood());
            // Speed is rounded to a whole number, so 3.6 shows as 4.
            speed.text = "Speed: " + Mathf.Round(unit.GetSpeed()).ToString();
            inv.text = "Inv: " + unit.GetInvAmount().ToString() + "/" + unit.Get_Inv_Size().ToString() + " " + InvTypeToString(unit.GetInvType());

            GetTraits();
        }
    }

    private string ObjectiveToString(int o)
    {
        // Objective codes 0 to 8 map to labels, and any other code yields "Error".
        if(o==0)
        {
            return "Stone";
        }
        else if (o == 1)
        {
            return "Wood";
        }
        else if (o == 2)
        {
            return "Energy";
        }
        else if (o == 3)
        {
            return "Breed";
        }
        else if (o == 4)
        {
            return "Explore";
        }
        else if (o == 5)
        {
            return "Sleep";
        }
        else if (o == 6)
        {
            return "Impede";
        }
        else if (o == 7)
        {
            return "Steal";
        }
        else if (o == 8)
        {
            return "Murder";
        }
        else
        {
            return "Error";
        }
    }

    private string MoodToString(float m)
    {
        // Bands are: above 8 Great, (2,8] Good, (-2,2] Okay, (-8,-2] Bad, and -8 or below
        // Terrible. For example, exactly 2 is Okay and exactly 8 is Good. Only NaN, which fails
        // every comparison, reaches "Error".
        if (m > 8)
        {
            return "Great";
        }
        else if (m > 2 && m <= 8)
        {
            return "Good";
        }
        else if (m <= 2 && m > -2)
        {
            return "Okay";
        }
        else if (m <= -2 && m > -8)
        {
            return "Bad";
        }
        else if (m <= -8)
        {
            return "Terrible";
        }
        else
        {
            return "Error";
        }
    }

    private string InvTypeToString(int i)
    {
        // Inventory types use the same 0 to 2 resource codes as objectives, plus -1 for an empty
        // inventory.
        if(i==0)
        {
            return " Stone";
        }
        else if (i == 1)
        {
            return " Wood";
        }
        else if (i == 2)
        {
            return " Energy";
        }
        else if (i == -1)
        {
            return " None";
        }
        else
        {
            return "Error";
        }
    }

    private void GetTraits()
    {
        // Every slot is blanked first so that traits from an earlier selection do not linger. The
        // names of the unit's traits then fill consecutive slots in ascending id order, so traits
        // 2 and 10 give "Fast" then "Volatile DNA".
        loggedIndex = 0;
        for(int x=0; x<traitText.Length; x++)
        {
            traitText[x].text = "";
        }
        for (int i = 0; i < allTraits.Length; i++)
        {
            if (unit.GetTrait(i) == true)
            {
                traitText[loggedIndex].text = allTraits[i];
                loggedIndex++;
            }
        }
        // A unit with no traits shows "None" in the first slot.
        if(loggedIndex == 0)
        {
            traitText[0].text = "None";
        }
    }

    private void FillStrings()
    {
        // Each name's array position is its trait id, so reordering these lines changes the name
        // that every trait reports.
        allTraits[0] = "Focused";
        allTraits[1] = "Unfocused";
        allTraits[2] = "Fast";
        allTraits[3] = "Slow";
        allTraits[4] = "Strong";
        allTraits[5] = "Takes Breaks";
        allTraits[6] = "Good Gatherer";
        allTraits[7] = "Bad Gatherer";
        allTraits[8] = "Pretty Good";
        allTraits[9] = "Kinda Bad";
        allTraits[10] = "Volatile DNA";
        allTraits[11] = "Ignores Rocks";
        allTraits[12] = "Insomniac";
        allTraits[13] = "Ignores Trees";
        allTraits[14] = "Won't Impede";
        allTraits[15] = "Ignores Energy";
        allTraits[16] = "Won't Steal";
        allTraits[17] = "Sterile";
        allTraits[18] = "Won't Murder";
        allTraits[19] = "Won't Explore";
        allTraits[20] = "Stable DNA";
        allTraits[21] = "Useless";
        allTraits[22] = "Super Spawner";
        allTraits[23] = "Only does Bad";
        allTraits[24] = "Is the Energy";
        allTraits[25] = "Only Murders";
}
}
