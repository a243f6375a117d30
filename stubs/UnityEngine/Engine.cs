// Stand-in for the game engine's (UnityEngine's) player loop: the host steps the world one frame
// at a time and clears it between scenes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>
        /// One frame: Start for scripts that have not started, Update, coroutines, tweens,
        /// LateUpdate, then the destroys asked for during the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.timeAsDouble += deltaTime;
            Graphics.drawCalls.Clear();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.running && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.running)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                behaviour.RunCoroutines();
            }
            DG.Tweening.DOTween.Update(deltaTime);
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.running)
                {
                    behaviour.Send("LateUpdate");
                }
            }
            foreach (Object obj in pendingDestroy.ToList())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
        }

        /// <summary>
        /// Steps frames of the given length until the given time has passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (double end = Time.timeAsDouble + seconds - deltaTime / 2; Time.timeAsDouble < end;)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Destroys every object, stops every tween and sets the clock, the draws and the random
        /// seed back, so that the next scene starts clean.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList())
            {
                DestroyNow(gameObject);
            }
            pendingDestroy.Clear();
            DG.Tweening.DOTween.KillAll();
            Graphics.drawCalls.Clear();
            Graphics.ClearRandomWriteTargets();
            Time.timeAsDouble = 0;
            Time.deltaTime = 0;
            Random.InitState(0);
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Refresh(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                component.Refresh();
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj)
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToList())
                {
                    Disable(component);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                Disable(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void Disable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviour.StopAllCoroutines();
                if (behaviour.running)
                {
                    behaviour.running = false;
                    behaviour.Send("OnDisable");
                }
                if (behaviour.awoken)
                {
                    behaviour.Send("OnDestroy");
                }
            }
            component.destroyed = true;
        }
    }

    /// <summary>
    /// Unity's Time also scales each frame by timeScale; here there is no scale, so each Step adds
    /// its deltaTime in full to timeAsDouble.
    /// </summary>
    public static class Time
    {
        public static double timeAsDouble { get; internal set; }
        public static float time => (float)timeAsDouble;
        public static float deltaTime { get; internal set; }
    }
}
