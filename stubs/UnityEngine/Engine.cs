// Stand-in for Unity's player loop: the lifecycle messages, coroutines and the clock, run one frame at a time
// by the host through Engine.RunFrame; with Time, Debug, Application, Screen and Caching.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Steps the scene one frame per RunFrame call. Each call advances the frame count and the
    /// clock, calls script methods by name through reflection with errors logged, and steps each
    /// coroutine whose wait is over. A coroutine records the frame it last ran, so one started
    /// during a frame's Update does not step again until the next frame.
    /// </summary>
    public static class Engine
    {
        internal static List<Coroutine> mCoroutines = new List<Coroutine>();
        internal static int mFrameCount;

        // Runs one frame: Start where it is due, FixedUpdate, Update, the coroutines, then each enabled camera's
        // OnPreCull, OnPreRender and OnPostRender.
        public static void RunFrame(float _deltaTime)
        {
            mFrameCount++;
            Time.deltaTime = _deltaTime;
            Time.mTime += _deltaTime;
            foreach (MonoBehaviour behaviour in live<MonoBehaviour>().Where(_behaviour => !_behaviour.mStarted))
            {
                behaviour.mStarted = true;
                call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame here, with that frame's delta, unlike Unity,
            // which calls it zero or more times per frame on a fixed timestep.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in live<MonoBehaviour>())
                {
                    call(behaviour, message);
                }
            }
            foreach (Coroutine coroutine in mCoroutines.ToArray())
            {
                if (!coroutine.mOwner || !coroutine.mOwner.gameObject.activeInHierarchy)
                {
                    mCoroutines.Remove(coroutine);
                }
                else if (coroutine.ready)
                {
                    coroutine.step();
                }
            }
            foreach (Camera camera in live<Camera>())
            {
                foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                {
                    foreach (MonoBehaviour behaviour in camera.gameObject.mComponents.OfType<MonoBehaviour>().ToArray())
                    {
                        call(behaviour, message);
                    }
                }
            }
        }

        static List<T> live<T>() where T : Behaviour
        {
            return GameObject.mAll.Where(_object => _object.activeInHierarchy).SelectMany(_object => _object.mComponents.OfType<T>()).Where(_behaviour => _behaviour.enabled).ToList();
        }

        internal static void awake(MonoBehaviour _behaviour)
        {
            if (!_behaviour.mAwoken)
            {
                _behaviour.mAwoken = true;
                call(_behaviour, "Awake");
            }
        }

        internal static MethodInfo find(MonoBehaviour _behaviour, string _methodName)
        {
            return _behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(_method => _method.Name == _methodName && _method.GetParameters().Length <= 1);
        }

        internal static void call(MonoBehaviour _behaviour, string _methodName)
        {
            MethodInfo method = find(_behaviour, _methodName);
            if (method != null && _behaviour)
            {
                invoke(_behaviour, method, null);
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static object invoke(MonoBehaviour _behaviour, MethodInfo _method, object[] _arguments)
        {
            try
            {
                return _method.Invoke(_behaviour, _arguments);
            }
            catch (TargetInvocationException _e)
            {
                Debug.LogError(_e.InnerException.ToString());
                return null;
            }
        }

        internal static Coroutine startCoroutine(MonoBehaviour _owner, IEnumerator _routine, string _name)
        {
            Coroutine coroutine = new Coroutine(_owner, _routine, _name);
            mCoroutines.Add(coroutine);
            coroutine.step();
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal string mName;
        Stack<IEnumerator> mRoutines = new Stack<IEnumerator>();
        AsyncOperation mOperation;
        double mWakeTime;
        int mLastFrame;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _routine, string _name)
        {
            mOwner = _owner;
            mName = _name;
            mRoutines.Push(_routine);
        }

        internal bool ready
        {
            get { return mLastFrame != Engine.mFrameCount && (mOperation != null ? mOperation.isDone : Time.mTime >= mWakeTime - 1e-4); }
        }

        // Runs the routine to its next wait; a yielded routine runs nested until it ends.
        internal void step()
        {
            mLastFrame = Engine.mFrameCount;
            while (mRoutines.Count > 0)
            {
                IEnumerator routine = mRoutines.Peek();
                try
                {
                    if (!routine.MoveNext())
                    {
                        mRoutines.Pop();
                        continue;
                    }
                }
                catch (Exception _e)
                {
                    Debug.LogError(_e.ToString());
                    break;
                }
                if (routine.Current is IEnumerator nested)
                {
                    mRoutines.Push(nested);
                    continue;
                }
                mOperation = routine.Current as AsyncOperation;
                mWakeTime = Time.mTime + (routine.Current is WaitForSeconds wait ? wait.mSeconds : 0);
                return;
            }
            Engine.mCoroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float mSeconds;

        public WaitForSeconds(float _seconds)
        {
            mSeconds = _seconds;
        }
    }

    public class AsyncOperation
    {
        internal volatile bool mIsDone;

        public bool isDone
        {
            get { return mIsDone; }
        }
    }

    public static class Time
    {
        internal static double mTime;

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object _message)
        {
            Console.WriteLine(_message);
        }

        public static void LogErrorFormat(string _format, params object[] _arguments)
        {
            Console.WriteLine(_format, _arguments);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in the editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
    }

    /// <summary>
    /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the current screen or window
    /// size.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class Caching
    {
        // Bundles are not cached here.
        public static bool ClearCache()
        {
            return true;
        }
    }
}
