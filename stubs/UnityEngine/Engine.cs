// Stand-in only: the frame loop that Unity's player runs. Not part of Unity's API; the start and the
// tests drive it, one Step a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static string pendingScene;
        internal static int frame;
        static readonly Queue<KeyCode> pressedKeys = new Queue<KeyCode>();

        /// <summary>Builds a scene's objects when the game loads that scene (the start's scene table).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Set by Application.Quit; the start ends when it sees it.</summary>
        public static bool QuitRequested;

        /// <summary>Queues a key press. Each frame delivers the next queued key, so keys typed
        /// between two frames keep their order.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (pressedKeys) pressedKeys.Enqueue(key);
        }

        /// <summary>One frame: time, input, Start, Update, coroutines, then destroys and a scene load.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            lock (pressedKeys) Input.keyDown = pressedKeys.Count > 0 ? pressedKeys.Dequeue() : null;

            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components)
                {
                    if (component is MonoBehaviour script) scripts.Add(script);
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (Runs(script) && !script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (Runs(script)) Call(script, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                bool waiting = coroutine.routine.Current is UnityWebRequestAsyncOperation request && !request.isDone;
                if (coroutine.startFrame == frame || waiting || !coroutines.Contains(coroutine)) continue;
                if (!Resume(coroutine)) coroutines.Remove(coroutine);
            }

            foreach (Object obj in pendingDestroys.ToArray()) DestroyNow(obj);
            pendingDestroys.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.keepOnLoad) DestroyNow(go);
                }
                SceneManager.activeScene = scene;
                SceneBuilder?.Invoke(scene);
            }
            Input.keyDown = null;
        }

        static bool Runs(MonoBehaviour script) => !script.destroyed && script.gameObject.activeSelf;

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                objects.Remove(go);
                foreach (Component component in go.components) component.destroyed = true;
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            coroutines.RemoveAll(coroutine => coroutine.owner.destroyed);
        }

        /// <summary>Calls a script's private Awake, Start or Update; an exception is logged, as Unity does.</summary>
        internal static void Call(Component component, string method)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                info?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        internal static bool Resume(Coroutine coroutine)
        {
            try
            {
                return coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
    }
}
