// The host's side, not a Unity API: what the phone's player does around the game. It registers
// scenes and assets, loads a scene, steps frames over game seconds, taps objects, presses keys,
// sets touches and sends the application's quit and pause messages. Used by example/ and tests/.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static IReadOnlyList<string> Errors => Debug.errors;

        public static void RegisterScene(int buildIndex, Action build) => SceneManager.scenes[buildIndex] = build;

        /// <summary>A Resources asset, named as the last part of its path.</summary>
        public static void Register(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            Resources.assets[path] = asset;
        }

        /// <summary>Builds a prefab: an asset whose scripts never run; Instantiate makes live copies.</summary>
        public static GameObject Prefab(Func<GameObject> build, string path = null)
        {
            Runtime.building++;
            var root = build();
            foreach (var go in root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
            {
                go.isAsset = true;
                Runtime.Drop(Runtime.objects, go);
                foreach (var mb in go.components.OfType<MonoBehaviour>()) { Runtime.Drop(Runtime.behaviours, mb); Runtime.Drop(Runtime.pendingAwake, mb); }
            }
            Runtime.EndBuilding();
            if (path != null) Register(path, root);
            return root;
        }

        /// <summary>Wires a listener as the Inspector does: it is saved with the object and copied by Instantiate.</summary>
        public static void Wire(Events.UnityEventBase unityEvent, MonoBehaviour target, string method) =>
            unityEvent.m_PersistentCalls.Add(new Events.PersistentCall { target = target, method = method });

        public static void LoadScene(int buildIndex) => SceneManager.Load(buildIndex);

        static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

        /// <summary>One frame, as long as the target frame rate gives (30 fps unless set).</summary>
        public static void Frame() => Runtime.Frame(FrameTime);

        /// <summary>Frames until the game seconds are run, to the nearest frame.</summary>
        public static void Run(float seconds)
        {
            for (float run = 0, dt = FrameTime; run < seconds - dt / 2; run += dt, dt = FrameTime) Runtime.Frame(dt);
        }

        /// <summary>A UI Button's onClick where the object has one (active and enabled), else OnMouseDown and OnMouseUp.</summary>
        public static void Tap(GameObject target)
        {
            var button = target.GetComponent<UI.Button>();
            if (button != null)
            {
                if (!button.enabled || !target.activeInHierarchy) return;
                try { button.onClick.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                return;
            }
            foreach (var message in new[] { "OnMouseDown", "OnMouseUp" })
                foreach (var mb in target.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Runtime.Send(mb, message);
        }

        /// <summary>The key goes down for one frame and up the next.</summary>
        public static void Press(KeyCode key)
        {
            Input.down.Add(key);
            Frame();
            Input.up.Add(key);
            Frame();
        }

        public static void Touch(TouchPhase phase, Vector2 position)
        {
            Input.touches.Add(new Touch { phase = phase, position = position });
            Frame();
        }

        public static void Quit() => Runtime.SendToAll("OnApplicationQuit");
        public static void Pause(bool paused) => Runtime.SendToAll("OnApplicationPause", paused);

        /// <summary>Ends the running game (its objects get OnDisable and OnDestroy) and clears the engine; saves then go to dataPath.</summary>
        public static void Reset(string dataPath)
        {
            Runtime.Clear(true);
            Runtime.behaviours.Clear();
            Runtime.pendingAwake.Clear();
            Runtime.coroutines.Clear();
            Runtime.invokes.Clear();
            Runtime.destroyQueue.Clear();
            Resources.assets.Clear();
            SceneManager.Reset();
            DG.Tweening.DOTween.Reset();
            AudioSource.Reset();
            Physics.Reset();
            Input.EndFrame();
            Debug.errors.Clear();
            AudioListener.pause = false;
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0;
            Runtime.fixedAccumulator = 0;
            Application.targetFrameRate = -1;
            Environment.SetEnvironmentVariable("GAME_DATA", dataPath);
        }
    }
}
