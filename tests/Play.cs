using System;
using System.Linq;
using UnityEngine;
using Xunit;

// the engine stand-in holds one scene at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game as a player does: the example's scenes, clicks, presses and game time</summary>
static class Play
{
    public static void NewGame(int seed, string difficulty = "Easy")
    {
        // A fixed seed makes every spawn and random choice repeat, so each test sees the same map.
        UnityEngine.Random.InitState(seed);
        // These Host values are static and would carry a quit flag or held axis over from the
        // previous test.
        Host.quit = false;
        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", 0);
        Scenes.Register();
        Host.Load(0);
        Host.Click(difficulty);
        Host.Click("Play");
        Host.Step();
        Host.Step();
    }

    public static string Screen(string name)
    {
        // Null when no visible text has that object name.
        return Host.VisibleTexts().FirstOrDefault(t => t.gameObject.name == name)?.text;
    }

    public static GameObject[] All(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }

    public static IBase Portal
    {
        get { return GameObject.FindGameObjectWithTag("Portal").GetComponent<IBase>(); }
    }

    public static bool RunUntil(Func<bool> done, float seconds)
    {
        // The clock advances by game time, not by steps; done is checked before each step and once
        // more after the loop.
        for (float t = 0; t < seconds && !done(); t += Time.deltaTime)
        {
            Host.Step();
        }
        return done();
    }

    /// <summary>The whole fog goes, as if explored</summary>
    public static void RevealAll()
    {
        foreach (GameObject mask in All("Mask"))
        {
            UnityEngine.Object.Destroy(mask);
        }
        // Destroy only takes effect at the end of a frame, so the masks are gone only after
        // stepping.
        Host.Step();
        Host.Step();
    }

    /// <summary>A colony of three, so that one may die without losing the game</summary>
    public static void BreedThird()
    {
        BreedingScript ghost = GameObject.FindGameObjectWithTag("Ghost").GetComponent<BreedingScript>();
        // Needs at least two slimes; the tests then take the new slime as the third one in the
        // list.
        ghost.AddParent(1, All("Slime")[0]);
        ghost.AddParent(2, All("Slime")[1]);
    }

    /// <summary>The slime likes one task only</summary>
    public static SlimeUnit OnlyLikes(GameObject slime, int task)
    {
        SlimeUnit unit = slime.GetComponent<SlimeUnit>();
        for (int i = 0; i < unit.Likes.Length; i++)
        {
            unit.Likes[i] = i == task ? 1 : 0;
        }
        return unit;
    }
}
