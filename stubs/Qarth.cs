// Stand-in for the Qarth framework (singletons, events, audio, timer, UI manager and panels) and for
// the ad service behind AdDisplayer: only the members that the game calls. Panels load from blank
// placeholder prefabs; sounds, messages and ads are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Qarth
{
    public abstract class TSingleton<T> where T : TSingleton<T>, new()
    {
        private static T s_Instance;

        public static T S
        {
            get { return s_Instance ??= new T(); }
        }
    }

    public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        private static T s_Instance;

        /// <summary>
        /// The instance that a scene made, else one on an object of its own.
        /// </summary>
        public static T S
        {
            get { return s_Instance ??= s_All.OfType<T>().FirstOrDefault() ?? new GameObject(typeof(T).Name).AddComponent<T>(); }
        }
    }

    public delegate void OnEvent(int key, params object[] param);

    public class EventSystem : TSingleton<EventSystem>
    {
        private readonly Dictionary<int, OnEvent> m_Handlers = new Dictionary<int, OnEvent>();

        public void Register<T>(T key, OnEvent fun)
        {
            int id = Convert.ToInt32(key);
            m_Handlers.TryGetValue(id, out OnEvent handlers);
            m_Handlers[id] = handlers + fun;
        }

        public void UnRegister<T>(T key, OnEvent fun)
        {
            int id = Convert.ToInt32(key);
            m_Handlers.TryGetValue(id, out OnEvent handlers);
            m_Handlers[id] = handlers - fun;
        }

        public void Send<T>(T key, params object[] param)
        {
            int id = Convert.ToInt32(key);
            m_Handlers.TryGetValue(id, out OnEvent handlers);
            handlers?.Invoke(id, param);
        }
    }

    public static class Log
    {
        public static void i(string msg)
        {
            Console.WriteLine(msg);
        }
    }

    public class AudioMgr : TSingleton<AudioMgr>
    {
        public bool isMusicEnable = true;
        public bool isSoundEnable = true;

        public void PlaySound(string name)
        {
            if (isSoundEnable)
            {
                Console.WriteLine("[sound] " + name);
            }
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            Console.WriteLine("[message] " + msg);
        }
    }

    public class Timer : TMonoSingleton<Timer>
    {
        private class Item
        {
            public Action<int> callback;
            public float interval;
            public float next;
            public int repeat;
            public int tick;
        }

        private readonly Dictionary<int, Item> m_Items = new Dictionary<int, Item>();
        private int m_LastId;

        /// <summary>
        /// Calls back every interval seconds with the 1-based tick number, repeat times.
        /// </summary>
        public int Post2Really(Action<int> callback, float interval, int repeat = 1)
        {
            m_Items[++m_LastId] = new Item { callback = callback, interval = interval, next = Time.time + interval, repeat = repeat };
            return m_LastId;
        }

        public void Cancel(int id)
        {
            m_Items.Remove(id);
        }

        private void Update()
        {
            foreach (KeyValuePair<int, Item> pair in m_Items.ToList())
            {
                Item item = pair.Value;
                // A callback may cancel another timer; the small margin absorbs float frame sums.
                if (!m_Items.ContainsKey(pair.Key) || Time.time + 0.001f < item.next)
                {
                    continue;
                }
                item.next += item.interval;
                if (++item.tick == item.repeat)
                {
                    m_Items.Remove(pair.Key);
                }
                item.callback(item.tick);
            }
        }
    }

    public enum EngineUI
    {
        MaskPanel,
    }

    public class MaskPanel : AbstractPanel
    {
    }

    public abstract class AbstractPanel : MonoBehaviour
    {
        internal object uiID;
        /// <summary>
        /// Undoes what RegisterEvent and OpenDependPanel did, when this panel closes.
        /// </summary>
        private readonly List<Action> m_OnClose = new List<Action>();

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected void RegisterEvent<T>(T key, OnEvent fun)
        {
            EventSystem.S.Register(key, fun);
            m_OnClose.Add(() => EventSystem.S.UnRegister(key, fun));
        }

        protected void OpenDependPanel<T>(T uiID)
        {
            UIMgr.S.OpenPanel(uiID);
            m_OnClose.Add(() => UIMgr.S.ClosePanelAsUIID(uiID));
        }

        protected void CloseSelfPanel()
        {
            UIMgr.S.ClosePanel(this);
        }

        internal virtual void Open(object[] args)
        {
            OnUIInit();
            OnPanelOpen(args);
            OnOpen();
        }

        internal void Close()
        {
            OnClose();
            m_OnClose.ForEach(undo => undo());
            m_OnClose.Clear();
            gameObject.SetActive(false);
        }
    }

    public abstract class AbstractAnimPanel : AbstractPanel
    {
        protected virtual void OnPanelShowComplete()
        {
        }

        protected virtual void OnPanelHideComplete()
        {
        }

        protected void HideSelfWithAnim()
        {
            OnPanelHideComplete();
        }

        internal override void Open(object[] args)
        {
            base.Open(args);
            OnPanelShowComplete();
        }
    }

    public partial class UIMgr : TSingleton<UIMgr>
    {
        /// <summary>
        /// The open panels, in the order they were opened.
        /// </summary>
        public readonly List<AbstractPanel> openPanels = new List<AbstractPanel>();

        /// <summary>
        /// Loads the panel class named like the id from a blank prefab: each field that the class
        /// declares public or [SerializeField] gets a blank object. An open id comes back as it is.
        /// </summary>
        public void OpenPanel<T>(T uiID, params object[] args)
        {
            if (openPanels.Any(panel => panel.uiID.Equals(uiID)))
            {
                return;
            }
            Type type = typeof(UIMgr).Assembly.GetTypes().First(t => t.Name == uiID.ToString());
            AbstractPanel panel = (AbstractPanel)new GameObject(uiID.ToString()).AddComponent(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                {
                    field.SetValue(panel, Blank(field.FieldType, field.Name));
                }
            }
            panel.uiID = uiID;
            openPanels.Add(panel);
            panel.Open(args);
        }

        public void ClosePanelAsUIID<T>(T uiID)
        {
            AbstractPanel panel = openPanels.Find(open => open.uiID.Equals(uiID));
            if (panel != null)
            {
                ClosePanel(panel);
            }
        }

        public void ClosePanel(AbstractPanel panel)
        {
            if (openPanels.Remove(panel))
            {
                panel.Close();
            }
        }

        /// <summary>
        /// Arrays and lists get four, strings the field's name and index.
        /// </summary>
        private static object Blank(Type type, string name)
        {
            if (type == typeof(string))
            {
                return name;
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = type.IsArray ? Array.CreateInstance(element, 4) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < 4; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = Blank(element, name + i);
                    }
                    else
                    {
                        list.Add(Blank(element, name + i));
                    }
                }
                return list;
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            GameObject obj = new GameObject(name);
            return type == typeof(GameObject) ? obj : obj.GetComponent(type);
        }
    }

    /// <summary>
    /// The rewarded ad service: prints the ad and calls back at once.
    /// </summary>
    public class AdDisplayer
    {
        /// <summary>
        /// Whether an ad is ready, and whether it is watched to the end; both true unless set.
        /// </summary>
        public static bool adReady = true;
        public static bool adWatched = true;

        private Action<bool, bool, string> m_OnResult;
        private string m_PlacementID;

        public static AdDisplayer Builder()
        {
            return new AdDisplayer();
        }

        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, string> callback)
        {
            m_OnResult = callback;
            return this;
        }

        public AdDisplayer SetForceShow(bool forceShow)
        {
            return this;
        }

        public AdDisplayer SetPlacementID(string placementID)
        {
            m_PlacementID = placementID;
            return this;
        }

        public void Show(string rewardID)
        {
            Console.WriteLine("[ad] " + m_PlacementID + (adReady ? (adWatched ? ": watched" : ": skipped") : ": not ready"));
            m_OnResult?.Invoke(adReady, adReady && adWatched, rewardID);
        }
    }
}
