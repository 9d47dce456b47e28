// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI): only the members
// that the game calls. Objects are blank placeholders and nothing is drawn; MonoBehaviour.Play runs
// Unity's frame loop for the host.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator *(Vector3 v, float d)
        {
            return new Vector3(v.x * d, v.y * d, v.z * d);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        /// <summary>
        /// Max excluded, as Unity's int overload.
        /// </summary>
        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/30 s here, whereas Unity's deltaTime is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30; } }
    }

    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        private bool m_Active = true;
        private readonly List<Component> m_Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return m_Active; } }

        public void SetActive(bool value)
        {
            // Only a flag is set here; in Unity, SetActive also calls OnEnable or OnDisable on the
            // object's behaviours.
            m_Active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.s_All.Add(behaviour);
            }
            return component;
        }

        /// <summary>
        /// A blank placeholder carries whatever component is asked of it, as its prefab would.
        /// </summary>
        public Component GetComponent(Type type)
        {
            // A missing component is added and returned here; Unity's GetComponent returns null
            // instead.
            return m_Components.Find(type.IsInstanceOfType) ?? AddComponent(type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;
        /// <summary>
        /// position and localPosition are separate fields here; in Unity, position is the world
        /// position derived from localPosition and the parent chain.
        /// </summary>
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here; in Unity, changing enabled on a MonoBehaviour calls its OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
        private bool m_Started;

        /// <summary>
        /// The host's loop: plays frames of 1/30 s for the given seconds, one frame at least. Each
        /// frame, every enabled behaviour on an active object gets Start() once, then Update().
        /// </summary>
        public static void Play(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
            for (int frame = 0; frame < frames; frame++)
            {
                Time.time += Time.deltaTime;
                for (int i = 0; i < s_All.Count; i++)
                {
                    MonoBehaviour behaviour = s_All[i];
                    if (!behaviour.enabled || !behaviour.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (!behaviour.m_Started)
                    {
                        behaviour.m_Started = true;
                        behaviour.Call("Start");
                    }
                    behaviour.Call("Update");
                }
            }
        }

        private void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action m_Calls;

        public void AddListener(Action call)
        {
            m_Calls += call;
        }

        public void RemoveAllListeners()
        {
            m_Calls = null;
        }

        public void Invoke()
        {
            m_Calls?.Invoke();
        }
    }

    public class UnityEvent<T>
    {
        private Action<T> m_Calls;

        public void AddListener(Action<T> call)
        {
            m_Calls += call;
        }

        public void Invoke(T arg)
        {
            m_Calls?.Invoke(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool m_IsOn;

        /// <summary>
        /// Off by default; a change fires onValueChanged, the same value does not.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
