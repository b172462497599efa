/*
 * Plays the game end to end through the example's scenes, one test a job. Each job is checked by
 * what a player could see: tagged objects, texts read back by name, and the scripts' static
 * counters. Every test starts a game through Play.NewGame or the menu, then drives it with Host
 * clicks, presses, axes and frame steps. It waits on a condition with Play.RunUntil, which reports
 * whether the condition held before its limit. Static state, such as MenuScript.difficulty,
 * UIScore's counters, SelectorScript.selectedObject and Host.quit, outlives a test, and xUnit runs
 * the facts of one class one after another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played through the example's scenes</summary>
public class JobTests
{
    [Fact]
    public void MainMenuSetsTheDifficultyPlaysAndQuits()
    {
        Scenes.Register();
        Host.Load(0);
        string[] buttons = { "Easy", "Medium", "Hard", "ReallyHard" };
        // Each click sets the static difficulty to the button's index, from ReallyHard giving 3
        // down to Easy giving 0.
        for (int i = 3; i >= 0; i--)
        {
            Assert.True(Host.Click(buttons[i]));
            Assert.Equal(i, MenuScript.difficulty);
        }
        // Play only requests scene 1, which the host loads at the end of the frame, so one Step is
        // needed before the Ghost object exists. After that the menu's Play button is gone and
        // Click gives false.
        Host.Click("Play");
        Host.Step();
        Assert.NotNull(GameObject.FindGameObjectWithTag("Ghost"));
        Assert.False(Host.Click("Play"));

        // Quit is reached from a freshly loaded menu. Application.Quit only sets the static
        // Host.quit, so the test sets it back for the other tests.
        Host.Load(0);
        Host.Click("Quit");
        Assert.True(Host.quit);
        Host.quit = false;
    }

    [Fact]
    public void ANewGameLaysTheWorld()
    {
        Play.NewGame(2, "Hard");
        Assert.Single(Play.All("Portal"));
        Assert.Equal(3, Play.All("Energy").Length);
        Assert.Equal(10, Play.All("Rock").Length);
        Assert.Equal(10, Play.All("Tree").Length);
        GameObject[] masks = Play.All("Mask");
        // The fog masks lie on a grid of 120 distinct x and 120 distinct y values, 14400 cells in
        // all. The range allows up to 100 of them to be gone already.
        Assert.Equal(120, masks.Select(m => m.transform.position.x).Distinct().Count());
        Assert.Equal(120, masks.Select(m => m.transform.position.y).Distinct().Count());
        Assert.InRange(masks.Length, 14300, 14400);
        GameObject[] slimes = Play.All("Slime");
        Assert.Equal(2, slimes.Length);
        foreach (GameObject slime in slimes)
        {
            SlimeUnit unit = slime.GetComponent<SlimeUnit>();
            Assert.Equal(-2f, unit.Mood);
            Assert.True(unit.CarryCapacity >= 6);
        }
    }

    [Fact]
    public void SlimesClearTheFogAndTargetOnlySeenResources()
    {
        Play.NewGame(3);
        GameObject slime = Play.All("Slime")[0];
        SlimeUnit unit = slime.GetComponent<SlimeUnit>();
        // The rock is chosen unseen, and 0 is ObjectType.STONE. Until the slime comes near, only a
        // seen rock, or none, may be its target.
        GameObject hidden = Play.All("Rock").First(r => !r.GetComponent<IResourceUnit>().SeenStatus());
        GameObject target = unit.Get_Target(0);
        Assert.True(target == null || target.GetComponent<IResourceUnit>().SeenStatus());

        int masks = Play.All("Mask").Length;
        slime.transform.position = hidden.transform.position;
        // Destroy removes masks only at the end of a frame, so their count is checked after
        // stepping. Once seen, the hidden rock becomes the stone target.
        Host.Step();
        Host.Step();
        Assert.True(Play.All("Mask").Length < masks);
        Assert.True(hidden.GetComponent<IResourceUnit>().SeenStatus());
        Assert.Same(hidden, unit.Get_Target(0));
    }

    [Fact]
    public void SlimesGatherStoneAndWoodIntoThePortal()
    {
        Play.NewGame(4);
        Play.RevealAll();
        // Five clicks each raise the stone and wood focus. RunUntil then steps until the portal
        // holds both and at least one of the 20 rocks and trees is gone, or it gives false at its
        // limit.
        for (int i = 0; i < 5; i++)
        {
            Host.Click("StoneUp");
            Host.Click("WoodUp");
        }
        IBase portal = Play.Portal;
        Assert.True(Play.RunUntil(() => portal.GetStoneAmount() > 0 && portal.GetWoodAmount() > 0
            && Play.All("Rock").Length + Play.All("Tree").Length < 20, 600));
        // One more frame lets the HUD scripts copy the final amounts into their texts.
        Host.Step();
        Assert.Equal("Stones: " + portal.GetStoneAmount() + "/100", Play.Screen("Stones"));
        Assert.Equal("Wood: " + portal.GetWoodAmount() + "/100", Play.Screen("Wood"));
    }

    [Fact]
    public void ASlimeCarriesEnergyToPowerThePortal()
    {
        Play.NewGame(5);
        Play.RevealAll();
        Host.Step();
        Assert.Equal("Not Powered", Play.Screen("Power"));
        for (int i = 0; i < 10; i++)
        {
            Host.Click("ExploreUp");
        }
        // After focus is moved to exploration, the portal must get power and one of the 3 energy
        // sources must be gone.
        Assert.True(Play.RunUntil(() => Play.Portal.hasEnergy(), 600));
        Host.Step();
        Assert.Equal("Powered!", Play.Screen("Power"));
        Assert.True(Play.All("Energy").Length < 3);
    }

    [Fact]
    public void TwoSlimesBreedAChildWithTraitsOfItsOwn()
    {
        Play.NewGame(6);
        for (int i = 0; i < 10; i++)
        {
            Host.Click("BreedUp");
        }
        GameObject[] parents = Play.All("Slime");
        // The slime at index 2 is taken as the child. It must have traits of its own and stand
        // within 15 units of each parent.
        Assert.True(Play.RunUntil(() => Play.All("Slime").Length > 2, 300));
        SlimeUnit child = Play.All("Slime")[2].GetComponent<SlimeUnit>();
        Assert.True(child.CarryCapacity > 0);
        Assert.Contains(child.Likes, like => like > 0);
        foreach (GameObject parent in parents)
        {
            Assert.True(Vector3.Distance(parent.transform.position, child.transform.position) < 15);
        }
        Host.Step();
        Assert.Equal("Slimes: 3", Play.Screen("Slimes"));

        // a lazy slime's break goes back to the task it has now, so breeding stops at 25 slimes
        Play.NewGame(6, "Medium");
        Assert.False(Play.RunUntil(() => Play.All("Slime").Length > 25, 450));
    }

    [Fact]
    public void SleepStealImpedeAndMurderEachEndAndTheSlimeGoesOn()
    {
        Play.NewGame(7);
        Play.BreedThird();
        Play.Portal.increaseStone(50);
        Play.Portal.increaseWood(50);
        GameObject slime = Play.All("Slime")[0];
        SlimeAI ai = slime.GetComponent<SlimeAI>();

        // By the shared task numbers, 5 is SLEEPING, 7 DONATE, 6 IMPEDE and 8 DESTROY, and
        // OnlyLikes is given each in turn. A sleeping slime's animator must reach state 3.
        SlimeUnit unit = Play.OnlyLikes(slime, 5);
        Assert.True(Play.RunUntil(() => ai.GetObjective() == 5 && slime.GetComponent<Animator>().GetInteger("AnimationState") == 3, 120));
        Play.OnlyLikes(slime, 7);
        // The portal was given 50 stone and 50 wood, 100 in all, so a total below 100 shows that
        // something was taken away.
        Assert.True(Play.RunUntil(() => Play.Portal.GetStoneAmount() + Play.Portal.GetWoodAmount() < 100, 120));
        Play.OnlyLikes(slime, 6);
        Assert.True(Play.RunUntil(() => unit.IsImpeding(), 120));
        // the impede holds until its wait is over
        Assert.False(Play.RunUntil(() => ai.GetWaiter() != 0.1f, 9));
        Play.OnlyLikes(slime, 8);
        int slimes = Play.All("Slime").Length;
        // Another slime must disappear, while this one stays alive and stops impeding. Its check
        // goes through the engine's ==, which treats a destroyed object as null.
        Assert.True(Play.RunUntil(() => Play.All("Slime").Length < slimes, 120));
        Assert.True(slime != null);
        Assert.False(unit.IsImpeding());
    }

    [Fact]
    public void FocusPointsMoveBetweenTasksAndSteerTheChoice()
    {
        Play.NewGame(8);
        Play.RevealAll();
        SlimeUnit unit = Play.All("Slime")[0].GetComponent<SlimeUnit>();
        // All-false goals leave the choice to the focus points. The test counts how often 300
        // calls pick 0 (STONE) before and after points move to stone, and wants at least 31 more
        // afterwards.
        bool[] noGoals = new bool[3];
        int before = Enumerable.Range(0, 300).Count(i => unit.SetTask(noGoals) == 0);
        // Ten focus points exist in all, so twelve StoneUp clicks leave stone at 10 with none
        // free, and the WoodUp after them has nothing to add.
        for (int i = 0; i < 12; i++)
        {
            Host.Click("StoneUp");
        }
        Host.Click("WoodUp");
        Host.Click("ExploreDown");
        Host.Step();
        Assert.Equal("Focus Points: 0/10", Play.Screen("FocusPoints"));
        Assert.Equal("10 Gather Stone", Play.Screen("StoneFocus"));
        Assert.Equal("0 Gather Wood", Play.Screen("WoodFocus"));
        int after = Enumerable.Range(0, 300).Count(i => unit.SetTask(noGoals) == 0);
        Assert.True(after > before + 30);

        // StoneDown frees one point (10 down to 9), and BreedUp spends it, so Population shows 1.
        Host.Click("StoneDown");
        Host.Click("BreedUp");
        Host.Step();
        Assert.Equal("9 Gather Stone", Play.Screen("StoneFocus"));
        Assert.Equal("1 Population", Play.Screen("BreedFocus"));
        Assert.Equal("0 Exploration", Play.Screen("ExploreFocus"));
    }

    [Fact]
    public void PressingASlimeSelectsItAndUnselectClearsIt()
    {
        Play.NewGame(9);
        GameObject slime = Play.All("Slime")[1];
        SlimeUnit unit = slime.GetComponent<SlimeUnit>();
        // The info texts read null while no slime is selected, both before the press and after
        // Unselect.
        Assert.Null(Play.Screen("Task"));
        // Two frames let the press select the slime and bring the camera to within 0.2 of it on x
        // and y.
        Host.Press(slime);
        Host.Step();
        Host.Step();
        Assert.Same(slime, SelectorScript.selectedObject);
        Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        Assert.True(System.Math.Abs(camera.x - slime.transform.position.x) < 0.2f && System.Math.Abs(camera.y - slime.transform.position.y) < 0.2f);
        Assert.StartsWith("Task: ", Play.Screen("Task"));
        Assert.DoesNotContain("Error", Play.Screen("Task") + Play.Screen("Mood"));
        Assert.Equal("Inv: 0/" + unit.Get_Inv_Size() + "  None", Play.Screen("Inv"));
        // Trait1 must show the name, from infoScript.allTraits, of the lowest-numbered of the 26
        // traits the slime has.
        int first = Enumerable.Range(0, 26).First(i => unit.GetTrait(i));
        Assert.Equal(infoScript.allTraits[first], Play.Screen("Trait1"));
        unit.MovementSpeed = 2;
        Assert.True(Play.RunUntil(() => Play.Screen("Speed") == "Speed: 6", 30));

        Assert.True(Host.Click("Unselect"));
        Host.Step();
        Assert.True(SelectorScript.selectedObject == null);
        Assert.Null(Play.Screen("Task"));
        // With nothing selected, the Unselect button no longer takes a click.
        Assert.False(Host.Click("Unselect"));
    }

    [Fact]
    public void KillAndMutateTheSelectedSlimeOffCooldown()
    {
        Play.NewGame(16);
        GameObject slime = Play.All("Slime")[0];
        Host.Press(slime);
        Host.Step();
        Assert.True(Host.Click("Mutate"));
        // The pop-up reads "New: " followed by the trait name. Substring(5) cuts those five
        // characters so the name can be looked up and checked on the slime.
        string popUp = Play.Screen("PopUpText");
        Assert.StartsWith("New: ", popUp);
        Assert.True(slime.GetComponent<IUnit>().GetTrait(System.Array.IndexOf(infoScript.allTraits, popUp.Substring(5))));
        Host.Step();
        Assert.Equal(1, UIScore.mutateCount);
        // After one frame the cooldown shows 9 sec and Mutate refuses a click. Closing the pop-up
        // hides its text, and after 10.1 seconds Mutate works again.
        Assert.Equal("9 sec", Play.Screen("MutateTimer"));
        Assert.False(Host.Click("Mutate"));
        Assert.True(Host.Click("PopUp"));
        Assert.Null(Play.Screen("PopUpText"));
        Host.Run(10.1f);
        Assert.True(Host.Click("Mutate"));

        // with mutations left one is always given; long attention lengthens the span, short attention cuts it to 1
        SlimeUnit unit = slime.GetComponent<SlimeUnit>();
        // Traits 0, 1, 21 and 25 are the only ones missing, yet only 0, 1 or 25 may come, so 21 is
        // never given. From an AttentionSpan of 3, trait 0 gives 6, trait 1 gives 1 and trait 25
        // leaves 3. Twenty rounds cover the random choice.
        for (int i = 0; i < 20; i++)
        {
            unit.Traits = Enumerable.Repeat(true, 26).ToArray();
            unit.Traits[0] = unit.Traits[1] = unit.Traits[21] = unit.Traits[25] = false;
            unit.AttentionSpan = 3;
            int mutation = unit.ForceMutate();
            Assert.Contains(mutation, new[] { 0, 1, 25 });
            Assert.Equal(mutation == 0 ? 6 : mutation == 1 ? 1 : 3, unit.AttentionSpan);
        }

        // Kill goes on cooldown after one frame. The slime must be gone within 3, and the kill
        // must be counted.
        Assert.True(Host.Click("Kill"));
        Host.Step();
        Assert.False(Host.Click("Kill"));
        Assert.True(Play.RunUntil(() => slime == null, 3));
        Assert.Equal(1, UIScore.killCount);
    }

    [Fact]
    public void TheScoreCountsSlimesStoresAndTraitsLessKillsAndMutations()
    {
        Play.NewGame(11);
        Play.Portal.increaseStone(7);
        Play.Portal.increaseWood(4);
        UIScore.killCount = 1;
        UIScore.mutateCount = 2;
        Host.Step();
        int traits = UIScore.unlockedTraits.Take(25).Count(t => t);
        // The score is 20 per slime, plus 10 per stone and 10 per wood, plus 50 per unlocked trait
        // among the first 25, less 100 per kill and 50 per mutation. With 3 traits, for example:
        // 40 + 70 + 40 + 150 - 100 - 100 = 100.
        Assert.Equal(2 * 20 + 7 * 10 + 4 * 10 + traits * 50 - 100 - 2 * 50, UIScore.score);
        Assert.Equal("Score: " + UIScore.score, Play.Screen("Score"));
        Assert.Equal("Slimes: 2", Play.Screen("Slimes"));
        Assert.Equal("Stones: 7/100", Play.Screen("Stones"));
        Assert.Equal("Wood: 4/100", Play.Screen("Wood"));
        Assert.Equal("Not Powered", Play.Screen("Power"));
    }

    [Fact]
    public void TheCameraStartsOnThePortalPansWithinTheMapAndStopsFollowing()
    {
        Play.NewGame(12);
        Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        Vector3 portal = GameObject.FindGameObjectWithTag("Portal").transform.position;
        // The camera starts centred on the portal. Holding Horizontal at 1 for one second moves it
        // 3 units, and after 100 seconds it rests between 246 and 246.1.
        Assert.Equal(portal.x, camera.position.x);
        Assert.Equal(portal.y, camera.position.y);
        Host.SetAxis("Horizontal", 1);
        Host.Run(1);
        Assert.Equal(portal.x + 3, camera.position.x, 1);
        Host.Run(100);
        Assert.InRange(camera.position.x, 246, 246.1);
        Host.SetAxis("Horizontal", 0);

        Host.Press(Play.All("Slime")[0]);
        Host.Run(0.1f);
        // Pressing a slime turns following on, and Vertical input of -1 turns it off.
        Assert.True(CameraMove.following);
        Host.SetAxis("Vertical", -1);
        Host.Run(0.1f);
        Assert.False(CameraMove.following);
    }

    [Fact]
    public void ThePortalStageFollowsTheStores()
    {
        Play.NewGame(13);
        IBase portal = Play.Portal;
        Animator animator = GameObject.FindGameObjectWithTag("Portal").GetComponent<Animator>();
        // The running totals after each step are stone 9, 10, 10, 80, 100 and wood 0, 0, 70, 80,
        // 100, with energy installed at the last step. The animator's state must equal the step
        // number, 0 to 4.
        int[] stone = { 9, 1, 0, 70, 20 };
        int[] wood = { 0, 0, 70, 10, 20 };
        for (int stage = 0; stage < 5; stage++)
        {
            portal.increaseStone(stone[stage]);
            portal.increaseWood(wood[stage]);
            if (stage == 4)
            {
                portal.installEnergy();
            }
            Host.Step();
            Assert.Equal(stage, animator.GetInteger("AnimationState"));
        }
    }

    [Fact]
    public void WinningOrLosingEndsTheGameAndMainMenuStartsAnother()
    {
        Play.NewGame(14);
        // 120 stone is given, but the end screen counts 100 stones worth 1000. Two frames bring up
        // the win screen.
        Play.Portal.increaseStone(120);
        Play.Portal.increaseWood(100);
        Play.Portal.installEnergy();
        Host.Step();
        Host.Step();
        Assert.Equal("You Win!", Play.Screen("Result"));
        Assert.Equal("Total Stones: 100 For: 1000", Play.Screen("EndStones"));
        Assert.Equal("Final Score: " + UIScore.score, Play.Screen("EndScore"));
        Vector3 portal = GameObject.FindGameObjectWithTag("Portal").transform.position;
        // After a win, every slime gathers at the portal and the camera sits on it.
        Assert.True(Play.RunUntil(() => Play.All("Slime").All(s => Vector3.Distance(s.transform.position, portal) < 0.1f), 60));
        Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        Assert.Equal(portal.x, camera.x);
        Assert.Equal(portal.y, camera.y);

        // MainMenu returns to scene 0. Choosing Medium and then Play starts a new game with empty
        // stores and no result text.
        Assert.True(Host.Click("MainMenu"));
        Host.Step();
        Assert.True(Host.Click("Medium"));
        Host.Click("Play");
        Host.Run(0.1f);
        Assert.Equal("Stones: 0/100", Play.Screen("Stones"));
        Assert.Null(Play.Screen("Result"));

        // A single slime's death in the new game must bring up You Lose! within 3.
        Play.All("Slime")[0].GetComponent<IUnit>().Die();
        Assert.True(Play.RunUntil(() => Play.Screen("Result") == "You Lose!", 3));
    }
}
