// Stand-in for the Unity engine: its scene, event, UI and AI modules, in plain code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Scene builders by build index, registered by the host as Build Settings list scenes.
        public static readonly List<Action> scenes = new();
        internal static int? pending;

        // Takes effect at the end of the frame: every object goes, then the scene is built.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}

namespace UnityEngine.AI
{
    // There is no navigation mesh: every point is reachable in a straight line.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // With a destination it heads there on the horizontal plane; with none, velocity drives it.
        internal override void AfterUpdate()
        {
            if (destination is Vector3 target) {
                Vector3 to = target - transform.position;
                to.y = 0f;
                float distance = to.magnitude;
                velocity = distance > stoppingDistance
                    ? to.normalized * MathF.Min(speed, (distance - stoppingDistance) / Time.deltaTime)
                    : Vector3.zero;
            }
            transform.position += velocity * Time.deltaTime;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }
}
