// Stand-in for Unity's Java bridge (AndroidJavaClass/AndroidJavaObject call the C# class of the same
// full name by reflection), Unity's Android player class, and the Java ad SDK (GGame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly object m_Object;
        internal readonly Type m_Type;

        internal AndroidJavaObject(object obj, Type type)
        {
            m_Object = obj;
            m_Type = type;
        }

        private object Invoke(string methodName, object[] args)
        {
            object[] plain = args.Select(a => a is AndroidJavaObject j ? j.m_Object : a).ToArray();
            // This stub picks the first method with the right name and argument count, ignoring
            // argument types. Unity picks the Java overload that matches the argument types.
            MethodInfo m = m_Type.GetMethods().First(x => x.Name == methodName && x.GetParameters().Length == plain.Length && x.IsStatic == (m_Object == null));
            return m.Invoke(m_Object, plain);
        }

        private static T Wrap<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return result == null ? default(T) : (T)(object)new AndroidJavaObject(result, result.GetType());
            }
            return (T)result;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        /// <summary>
        /// This stub calls a static method only when m_Object is null, so CallStatic on an object
        /// that wraps an instance looks for an instance method instead. Unity always calls the
        /// static method.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(m_Type.GetField(fieldName).GetValue(null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// This stub throws ArgumentException for an unknown class name, unlike Unity, which throws
        /// AndroidJavaException.
        /// </summary>
        public AndroidJavaClass(string className) : base(null, Resources.FindType(className))
        {
        }
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        /// <summary>
        /// This stub holds a UnityPlayer instance here, while Unity's field holds the running
        /// Android Activity.
        /// </summary>
        public static object currentActivity = new UnityPlayer();

        /// <summary>Delivered by name to that GameObject at the start of the next frame.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            PlayerLoop.Later(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go != null)
                {
                    Scene.SendMessage(go, methodName, message);
                }
            });
        }
    }
}

namespace com.cocoa.ad.game
{
    using com.unity3d.player;

    /// <summary>A plain ad network holding at most one ad per site.</summary>
    public class GGame
    {
        private static GGame s_Instance;
        private readonly HashSet<string> m_Loaded = new HashSet<string>();
        private readonly Dictionary<string, long> m_Loading = new Dictionary<string, long>();
        private readonly Dictionary<string, int> m_Visibility = new Dictionary<string, int>();
        private object m_Context;
        private bool m_SplashEnded;

        public static GGame getInstance()
        {
            return s_Instance ?? (s_Instance = new GGame());
        }

        internal static void Reset()
        {
            s_Instance = null;
        }

        public void setContext(object context)
        {
            m_Context = context;
        }

        /// <summary>True when an ad for the site is loaded; else it loads one and answers next frame.</summary>
        public bool adAvailable(string adSite, long adReqTime)
        {
            if (m_Loaded.Contains(adSite))
            {
                return true;
            }
            if (!m_Loading.ContainsKey(adSite))
            {
                PlayerLoop.Later(() =>
                {
                    long time = m_Loading[adSite];
                    m_Loading.Remove(adSite);
                    m_Loaded.Add(adSite);
                    Send("onAdAvailable", adSite, time);
                });
            }
            m_Loading[adSite] = adReqTime;
            return false;
        }

        /// <summary>Loads a fresh ad for the site, as adAvailable does when none is loaded.</summary>
        public void adRequest(string adSite, long adReqTime)
        {
            m_Loaded.Remove(adSite);
            adAvailable(adSite, adReqTime);
        }

        public void displayAd(string adSite, long adReqTime)
        {
            if (!m_Loaded.Remove(adSite))
            {
                return;
            }
            Console.WriteLine("Ad shown: " + adSite);
            Send("onAdImpressed", adSite, adReqTime);
            PlayerLoop.Later(() =>
            {
                Send("onAdPlayCompleted", adSite, adReqTime);
                PlayerLoop.Later(() => Send("onAdClosed", adSite, adReqTime));
            });
        }

        public void changeSiteVisibility(string adSite, int visibility)
        {
            m_Visibility[adSite] = visibility;
        }

        public void endSplashScreen()
        {
            m_SplashEnded = true;
        }

        private static void Send(string method, string adSite, long adReqTime)
        {
            UnityPlayer.UnitySendMessage("GSdk", method, "{\"adSite\":" + JsonSerializer.Serialize(adSite) + ",\"adReqTime\":" + adReqTime + "}");
        }
    }
}
