/*
 * Each test starts a seeded game through Play.NewGame, then sets slime, portal or resource fields
 * directly and checks what the game's own methods make of them. Tests share the Host scene and
 * static fields such as UIScore, so each begins from a new game rather than from another test's
 * state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on</summary>
public class RuleTests
{
    [Fact]
    public void TraitsOverrideEachOtherAndNineRefusalsMakeAMask()
    {
        Play.NewGame(20);
        SlimeUnit unit = Play.All("Slime")[0].GetComponent<SlimeUnit>();
        unit.Traits = new bool[26];
        unit.Traits[0] = unit.Traits[1] = unit.Traits[2] = unit.Traits[3] = true;
        unit.MovementSpeed = 1;
        unit.AttentionSpan = 3;
        unit.ApplyTraits();
        // With traits 0 to 3 together, speed 1 becomes 0.5 and attention span 3 becomes 1.
        Assert.Equal(0.5f, unit.MovementSpeed);
        Assert.Equal(1, unit.AttentionSpan);

        // a food slime keeps only the effects of speed, laziness and energy, and cannot mutate
        unit.Traits = new bool[26];
        unit.Traits[25] = unit.Traits[4] = unit.Traits[2] = true;
        unit.CarryCapacity = 6;
        unit.MovementSpeed = 1;
        unit.ApplyTraits();
        Assert.Equal(6, unit.CarryCapacity);
        Assert.Equal(2f, unit.MovementSpeed);
        // Every like is zeroed except the last, which is set to 100.
        Assert.Equal(new float[] { 0, 0, 0, 0, 0, 0, 0, 0, 100 }, unit.Likes);
        Assert.Equal(-1, unit.ForceMutate());

        unit.Traits = new bool[26];
        for (int i = 11; i < 20; i++)
        {
            unit.Traits[i] = true;
        }
        unit.Traits[0] = true;
        unit.ApplyTraits();
        // Traits 11 to 19 plus trait 0 leave only like 5 at 100, and the assertion after this one
        // expects the first 24 traits cleared.
        Assert.Equal(new float[] { 0, 0, 0, 0, 0, 100, 0, 0, 0 }, unit.Likes);
        Assert.DoesNotContain(true, unit.Traits.Take(24));
        unit.Traits[21] = true;
        // Trait 21 is set after ApplyTraits, and ForceMutate is still expected to refuse with -1.
        Assert.Equal(-1, unit.ForceMutate());
    }

    [Fact]
    public void BreedTraitsStayWithinTheirLimits()
    {
        Play.NewGame(21);
        Play.BreedThird();
        GameObject[] slimes = Play.All("Slime");
        SlimeUnit a = slimes[0].GetComponent<SlimeUnit>();
        SlimeUnit b = slimes[1].GetComponent<SlimeUnit>();
        SlimeUnit child = slimes[2].GetComponent<SlimeUnit>();
        foreach (SlimeUnit parent in new[] { a, b })
        {
            parent.MovementSpeed = 50;
            parent.ImpedeAmount = 5;
            parent.MutationChance = 50;
            parent.CarryCapacity = 40;
            parent.Likes = Enumerable.Repeat(1000f, 9).ToArray();
            parent.Likes[0] = -10;
        }
        // Each parent value is far outside its range, so every child value below shows a cap:
        // speed 10, impede 1, carry 30, mutation below 9.9, likes 0 to 500.
        child.SetBreedTraits(0, a, b);
        Assert.Equal(10f, child.MovementSpeed);
        Assert.Equal(1f, child.ImpedeAmount);
        Assert.InRange(child.MutationChance, 0, 9.9f);
        Assert.Equal(30, child.CarryCapacity);
        // Both parents hold -10 for like 0, and the child is expected to get 0, not a negative
        // value.
        Assert.Equal(0f, child.Likes[0]);
        Assert.All(child.Likes, like => Assert.InRange(like, 0, 500));

        a.MovementSpeed = b.MovementSpeed = 0;
        a.ImpedeAmount = b.ImpedeAmount = 0;
        child.SetBreedTraits(0, a, b);
        // Zero parents give 0.01, not 0, for speed and impede.
        Assert.Equal(0.01f, child.MovementSpeed);
        Assert.Equal(0.01f, child.ImpedeAmount);
    }

    [Fact]
    public void TaskChoiceSkipsUnseenResourcesAndMetGoals()
    {
        Play.NewGame(22);
        foreach (GameObject rock in Play.All("Rock").Where(r => r.GetComponent<IResourceUnit>().SeenStatus()))
        {
            UnityEngine.Object.Destroy(rock);
        }
        Host.Step();
        SlimeUnit unit = Play.OnlyLikes(Play.All("Slime")[0], 0);
        // Only unseen rocks remain, and the slime likes only task 0, so 50 draws in a row are
        // expected to return 3 rather than task 0.
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(3, unit.SetTask(new bool[3])));

        Play.RevealAll();
        unit.Likes[1] = unit.Likes[2] = 1;
        // Once the fog is gone and tasks 1 and 2 are also liked, task 0 has to appear at least
        // once in 50 draws.
        Assert.Contains(0, Enumerable.Range(0, 50).Select(i => unit.SetTask(new bool[3])));
        // With every goal flag true, no task is chosen and 3 comes back each time.
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(3, unit.SetTask(new[] { true, true, true })));

        // from 25 slimes on breeding weighs nothing: a slime that likes only stone, with no rock left, sleeps
        foreach (GameObject rock in Play.All("Rock"))
        {
            UnityEngine.Object.Destroy(rock);
        }
        while (Play.All("Slime").Length < 25)
        {
            UnityEngine.Object.Instantiate(unit.gameObject, unit.transform.position, Quaternion.identity);
        }
        Host.Step();
        unit.Likes[1] = unit.Likes[2] = 0;
        // The call runs on a worker with a 10 second limit, so a SetTask that never returns fails
        // the test instead of hanging the run.
        Task<int> task = Task.Run(() => unit.SetTask(new bool[3]));
        Assert.True(task.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(5, task.Result);
    }

    [Fact]
    public void ThePortalKeepsItsStoresBetweenZeroAndTheGoal()
    {
        Play.NewGame(23);
        IBase portal = Play.Portal;
        // Taking 5 from empty stores leaves them at 0, and adding 130 wood stops at 100.
        portal.decreaseStone(5);
        portal.decreaseWood(5);
        Assert.Equal(0, portal.GetStoneAmount());
        Assert.Equal(0, portal.GetWoodAmount());
        portal.increaseWood(130);
        Assert.True(portal.enoughWood());
        Assert.Equal(100, portal.GetWoodAmount());
        // Enough wood alone does not win the game.
        Assert.False(portal.WinCheck());
    }

    [Fact]
    public void KillAndMutateNeedASelectionAndScoreAndSomeSlimesCannotMutate()
    {
        Play.NewGame(24);
        Host.Step();
        // With nothing selected, both buttons refuse the click.
        Assert.False(Host.Click("Kill"));
        Assert.False(Host.Click("Mutate"));

        GameObject slime = Play.All("Slime")[0];
        Host.Press(slime);
        // For example, a score of 190 gives a count of (190 - 90) / 50 = 2, and after the two
        // steps the score is expected to read 90.
        UIScore.mutateCount = (UIScore.score - 90) / 50;
        Host.Step();
        Host.Step();
        Assert.Equal(90, UIScore.score);
        // At a score of 90, Kill still refuses.
        Assert.False(Host.Click("Kill"));
        slime.GetComponent<SlimeUnit>().Traits[25] = true;
        Assert.True(Host.Click("Mutate"));
        Assert.Equal("Not Mutatable!", Play.Screen("PopUpText"));
        // One step later the Mutate button accepts a click again.
        Host.Step();
        Assert.True(Host.Click("Mutate"));

        UIScore.mutateCount += 1;
        Host.Step();
        Host.Step();
        // Raising the count by one more makes Mutate refuse.
        Assert.False(Host.Click("Mutate"));
    }

    [Fact]
    public void ResourcesHoldAnAmountByTypeAndStayUntilEmptied()
    {
        Play.NewGame(25);
        string[] tags = { "Rock", "Tree", "Energy" };
        for (int type = 0; type < 3; type++)
        {
            foreach (GameObject go in Play.All(tags[type]))
            {
                ResourceUnit resource = go.GetComponent<ResourceUnit>();
                Assert.Equal(type, resource.ResourceType);
                // Energy always holds exactly 1; rocks and trees hold between 10 and 30.
                Assert.InRange(resource.AmountRemaining, type == 2 ? 1 : 10, type == 2 ? 1 : 30);
            }
        }
        ResourceUnit rock = Play.All("Rock")[0].GetComponent<ResourceUnit>();
        rock.ReduceAmount(rock.AmountRemaining - 1);
        Host.Step();
        Assert.Equal(1, rock.AmountRemaining);
        // Seed 25 places 10 rocks, and a rock reduced to 1 stays in the scene.
        Assert.Equal(10, Play.All("Rock").Length);
    }

    [Fact]
    public void TheSpawnerKeepsThingsApartAndEnergyAwayFromThePortal()
    {
        // this portal lands near a corner: the box around it still has room for the slimes, first rock and tree
        Assert.True(Task.Run(() => Play.NewGame(35)).Wait(TimeSpan.FromSeconds(30)));
        // The portal is expected within 20 units of the origin on both axes.
        Vector3 portal = Play.All("Portal")[0].transform.position;
        Assert.InRange(portal.x, -20, 20);
        Assert.InRange(portal.y, -20, 20);
        GameObject[] placed = Play.All("Portal").Concat(Play.All("Energy")).Concat(Play.All("Rock")).Concat(Play.All("Tree")).ToArray();
        for (int i = 0; i < placed.Length; i++)
        {
            for (int j = 0; j < i; j++)
            {
                // Since j stays below i, each pair is checked once, and no two placed objects may
                // be closer than 3.
                Assert.True(Vector3.Distance(placed[i].transform.position, placed[j].transform.position) >= 3);
            }
        }
        Assert.All(Play.All("Energy"), energy => Assert.True(Vector3.Distance(energy.transform.position, portal) >= 50));
    }

    [Fact]
    public void AnIsTheEnergySlimeWalksIntoThePortalToPowerIt()
    {
        Play.NewGame(27);
        Play.BreedThird();
        foreach (GameObject sleeper in Play.All("Slime"))
        {
            Play.OnlyLikes(sleeper, 5);
        }
        GameObject slime = Play.All("Slime")[0];
        slime.GetComponent<SlimeUnit>().Traits[24] = true;
        // Game time is capped at 120 seconds for the portal to gain energy, then 3 more for the
        // slime to be destroyed, which Unity's == null shows.
        Assert.True(Play.RunUntil(() => Play.Portal.hasEnergy(), 120));
        Assert.True(Play.RunUntil(() => slime == null, 3));
        Assert.Empty(Play.All("TheEnergy"));
        // Powering the portal takes no energy resource from the map, so 3 remain.
        Assert.Equal(3, Play.All("Energy").Length);
    }
}
