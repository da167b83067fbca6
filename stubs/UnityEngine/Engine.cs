// Stands in for Unity's player loop: the host builds scenes and steps frames through it. Messages
// are the scripts' own methods, found and called by name as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static bool loading;
        static int frameCount;

        public static void AddScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>
        /// Builds the scene at once, inside this call. Unity's SceneManager.LoadScene finishes
        /// loading on the next frame.
        /// </summary>
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene " + index + " is not in the build settings and cannot be loaded.");
                return;
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            toStart.Clear();
            Physics.touching.Clear();
            loading = true;
            build();
            loading = false;
            foreach (GameObject go in objects.ToArray())
            {
                Wake(go);
            }
        }

        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        internal static void Wake(GameObject go)
        {
            if (loading || go.isPrefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                {
                    continue;
                }
                c.awoken = true;
                if (c is AudioSource source && source.playOnAwake)
                {
                    source.Play();
                }
                if (c is MonoBehaviour script)
                {
                    // Only Awake is sent here. Unity also sends OnEnable to each enabled script
                    // after Awake.
                    Send(script, "Awake");
                    toStart.Add(script);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour script in toStart.ToArray())
            {
                if (Runs(script))
                {
                    toStart.Remove(script);
                    Send(script, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame with this frame's deltaTime, and no
            // LateUpdate is sent. Unity runs FixedUpdate zero or more times per frame on a fixed
            // timestep.
            SendToAll("FixedUpdate");
            Physics.Step(deltaTime);
            SendToAll("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.atEndOfFrame && c.frame < frameCount && Time.time >= c.resumeAt)
                {
                    Advance(c);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.atEndOfFrame)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);
            foreach (Object obj in destroyQueue.ToArray())
            {
                if (obj is GameObject go && !go.destroyed)
                {
                    go.transform.parent = null;
                    Remove(go);
                }
            }
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        internal static void Advance(Coroutine c)
        {
            c.atEndOfFrame = false;
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frameCount;
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
        }

        static bool Runs(MonoBehaviour script)
        {
            return script.enabled && !script.destroyed && script.gameObject.activeInHierarchy;
        }

        static void SendToAll(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour script && script.awoken && !toStart.Contains(script) && Runs(script))
                    {
                        Send(script, message);
                    }
                }
            }
        }

        /// <summary>
        /// A message that no script handles passes silently here. Unity's SendMessage logs an error
        /// by default in that case.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour script && Runs(script))
                {
                    Send(script, message, argument);
                }
            }
        }

        static void Send(MonoBehaviour script, string message, object argument = null)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // A script's exception is rethrown with its own stack and ends the frame. Unity
                // logs the exception and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
