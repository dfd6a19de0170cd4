// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform and coroutines). Not the engine: the host in host/
// creates the objects, calls the scripts and steps their coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObject originals are copied here, and without their children, since a
            // copied Transform drops them; Unity's Instantiate clones any Object together with its
            // whole hierarchy.
            return (T)(Object)((original as GameObject).Copy());
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _componentsM = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here; in Unity a new GameObject has a plain
            // Transform.
            AddComponent<RectTransform>();
        }

        private GameObject()
        {
        }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            _componentsM.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in _componentsM)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.Children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject { name = name };
            foreach (Component component in _componentsM)
            {
                copy._componentsM.Add(component.CopyFor(copy));
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator RoutineM;
        internal float WakeTimeM;
        internal string MethodNameM;

        internal Coroutine(IEnumerator routine)
        {
            RoutineM = routine;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> _coroutinesM = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            _coroutinesM.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            Coroutine coroutine = StartCoroutine(routine);
            coroutine.MethodNameM = methodName;
            return coroutine;
        }

        // Stops the coroutines that StartCoroutine started by that method's name.
        public void StopCoroutine(string methodName)
        {
            _coroutinesM.RemoveAll(coroutine => coroutine.MethodNameM == methodName);
        }

        // For the host: resumes each coroutine whose wait is over, as Unity does after Update.
        public void RunDueCoroutines()
        {
            foreach (Coroutine coroutine in _coroutinesM.ToArray())
            {
                if (_coroutinesM.Contains(coroutine) && coroutine.WakeTimeM <= Time.time)
                {
                    Resume(coroutine);
                }
            }
        }

        private void Resume(Coroutine coroutine)
        {
            if (!coroutine.RoutineM.MoveNext())
            {
                _coroutinesM.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.RoutineM.Current as WaitForSeconds;
            // Any yielded value other than WaitForSeconds resumes at the next due check, which is
            // the same frame when the coroutine was started during Update; Unity resumes a yield
            // of null on the next frame and waits for a yielded Coroutine to finish.
            coroutine.WakeTimeM = Time.time + (wait == null ? 0.0f : wait.SecondsM);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float SecondsM;

        public WaitForSeconds(float seconds)
        {
            SecondsM = seconds;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        private List<Transform> _childrenM = new List<Transform>();

        public Transform parent { get; private set; }

        // For the host: the transforms whose parent this is, in the order they were set.
        public IReadOnlyList<Transform> Children
        {
            get { return _childrenM; }
        }

        public void SetParent(Transform newParent)
        {
            parent?._childrenM.Remove(this);
            // Local position, rotation and scale stay as they were; Unity's SetParent(parent)
            // keeps the world position instead, changing the local values.
            parent = newParent;
            newParent?._childrenM.Add(this);
        }

        internal override Component CopyFor(GameObject owner)
        {
            Transform copy = (Transform)base.CopyFor(owner);
            copy.parent = null;
            copy._childrenM = new List<Transform>();
            return copy;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition = Vector2.zero;
        public Vector2 sizeDelta = Vector2.zero;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }
}
