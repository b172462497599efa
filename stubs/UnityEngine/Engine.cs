// Stand-in for the Unity engine, written for this project from what its scripts call: not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The game clock: one fixed step a frame</summary>
    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        internal static double timeAsDouble
        {
            get { return Host.frame * (double)deltaTime; }
        }
    }

    /// <summary>Input axes, held by the host</summary>
    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            return Host.axes.TryGetValue(axisName, out float v) ? v : 0;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.quit = true;
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string parameter, int value)
        {
            integers[parameter] = value;
        }

        public int GetInteger(string parameter)
        {
            return integers.TryGetValue(parameter, out int v) ? v : 0;
        }
    }

    /// <summary>Blank art</summary>
    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>A box for the 2D physics step</summary>
    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>Marks a collider that moves and so collides</summary>
    public class Rigidbody2D : Component
    {
    }

    public class Collision2D
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Counted on the game clock, as the host has no other</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds)
        {
        }
    }
}
