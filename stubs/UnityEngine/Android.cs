// Stand-in for Unity's Android Java bridge. Android billing is a service that is not rebuilt:
// the activity behind "com.unity3d.player.UnityPlayer".currentActivity records its calls and
// answers "buy" unpaid (false). Only a test's own call may make it answer true.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Each call made to the billing activity: method name and its first argument.
        /// </summary>
        public static readonly List<string> calls = new List<string>();

        /// <summary>
        /// For a test's own call only: the next purchase is answered as started.
        /// </summary>
        public static bool answerBuy;

        internal static void Reset()
        {
            calls.Clear();
            answerBuy = false;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + " " + (args.Length > 0 ? args[0] : ""));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            bool answer = methodName == "buy" && answerBuy;
            answerBuy = false;
            return (T)(object)answer;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly AndroidJavaObject activity = new AndroidJavaObject();
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)activity;
            }
            return default(T);
        }
    }
}
