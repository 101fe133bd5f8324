// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), kept in memory: only what the project and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the scene in memory in GameObject.mAll and in each object's component list, with the
    /// Transform held first. A Transform stores local values and works out world position, rotation
    /// and scale by walking up its parents. Awake reaches a script through Engine.awake once its
    /// object is active in the hierarchy, whether that happens by AddComponent, SetActive,
    /// SetParent or Instantiate. Instantiate builds a map from each original to its clone, then
    /// copies fields by reflection through that map.
    /// </summary>
    public class Object
    {
        internal bool mDestroyed;

        public virtual string name { get; set; }

        static bool isNull(Object _object)
        {
            return ReferenceEquals(_object, null) || _object.mDestroyed;
        }

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object _a, Object _b)
        {
            if (isNull(_a) || isNull(_b))
            {
                return isNull(_a) && isNull(_b);
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _object)
        {
            return !isNull(_object);
        }

        public override bool Equals(object _other)
        {
            return ReferenceEquals(this, _other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Clones the hierarchy with its components and the values of their serialized fields; references
        // inside the hierarchy point at the clones.
        public static T Instantiate<T>(T _original) where T : Object
        {
            GameObject source = _original as GameObject ?? (_original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            // The clone keeps the original's name here, unlike Unity, which appends (Clone) to the
            // name of the instantiated root.
            GameObject clone = source.cloneTree(map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    copyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                else
                {
                    ((GameObject)pair.Value).mIsAsset = false;
                }
            }
            clone.awakeTree();
            return (T)map[_original];
        }

        static void copyFields(Component _source, Component _clone, Dictionary<Object, Object> _map)
        {
            for (Type type = _source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !typeof(IDictionary).IsAssignableFrom(field.FieldType))
                    {
                        object value = field.GetValue(_source);
                        if (value is Object && _map.TryGetValue((Object)value, out Object mapped))
                        {
                            value = mapped;
                        }
                        // The value is assigned as it is, so a list or other reference field is
                        // shared with the original, unlike Unity, which gives the clone its own
                        // copy of serialized lists and serializable class fields.
                        field.SetValue(_clone, value);
                    }
                }
            }
        }

        public static void DestroyImmediate(Object _object)
        {
            if (_object == null)
            {
                return;
            }
            if (_object is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.mChildren.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                gameObject.transform.detach();
                foreach (Component component in gameObject.mComponents.ToArray())
                {
                    DestroyImmediate(component);
                }
                GameObject.mAll.Remove(gameObject);
            }
            else if (_object is Component component)
            {
                component.gameObject.mComponents.Remove(component);
                if (component is MonoBehaviour behaviour && behaviour.mAwoken)
                {
                    Engine.call(behaviour, "OnDestroy");
                }
            }
            _object.mDestroyed = true;
        }
    }

    public class GameObject : Object
    {
        // The objects of the scene, in the order they were made; a loaded asset is not among them.
        internal static List<GameObject> mAll = new List<GameObject>();
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string _name)
        {
            name = _name;
            mAll.Add(this);
            addComponent(typeof(Transform));
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mIsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool _value)
        {
            // Only Awake follows activation in this stub; OnEnable and OnDisable are not sent,
            // unlike Unity, which sends them when an object's active state changes.
            mActiveSelf = _value;
            awakeTree();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)addComponent(typeof(T));
            if (component is MonoBehaviour && activeInHierarchy)
            {
                Engine.awake((MonoBehaviour)(object)component);
            }
            return component;
        }

        // Adding a Transform (a RectTransform) makes it the object's transform, in the old one's place.
        internal Component addComponent(Type _type)
        {
            Component component = (Component)Activator.CreateInstance(_type, true);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                if (transform != null)
                {
                    newTransform.replace(transform);
                    mComponents.Remove(transform);
                }
                transform = newTransform;
                mComponents.Insert(0, newTransform);
            }
            else
            {
                mComponents.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            List<T> found = new List<T>();
            collect(found, _includeInactive);
            return found.ToArray();
        }

        void collect<T>(List<T> _found, bool _includeInactive)
        {
            if (!_includeInactive && !activeInHierarchy)
            {
                return;
            }
            _found.AddRange(mComponents.OfType<T>());
            foreach (Transform child in transform.mChildren)
            {
                child.gameObject.collect(_found, _includeInactive);
            }
        }

        public static GameObject Find(string _name)
        {
            return mAll.FirstOrDefault(_object => _object.name == _name && _object.activeInHierarchy);
        }

        // Calls the method of that name on each of the object's scripts, with the value when it takes one.
        public void SendMessage(string _methodName, object _value)
        {
            // An object with no script that has the method is passed over silently here, unlike
            // Unity, whose default RequireReceiver option logs an error.
            foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = Engine.find(behaviour, _methodName);
                if (method != null)
                {
                    Engine.invoke(behaviour, method, method.GetParameters().Length == 1 ? new object[] { _value } : null);
                }
            }
        }

        internal void awakeTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>().ToArray())
            {
                Engine.awake(behaviour);
            }
            foreach (Transform child in transform.mChildren.ToArray())
            {
                child.gameObject.awakeTree();
            }
        }

        internal GameObject cloneTree(Dictionary<Object, Object> _map)
        {
            // The clone counts as an asset until its fields are copied, so that nothing wakes before.
            GameObject clone = new GameObject(name) { layer = layer, mActiveSelf = mActiveSelf, mIsAsset = true };
            foreach (Component component in mComponents)
            {
                _map[component] = component is Transform && !(component is RectTransform) ? clone.transform : clone.addComponent(component.GetType());
            }
            foreach (Transform child in transform.mChildren)
            {
                child.gameObject.cloneTree(_map).transform.SetParent(clone.transform, false);
            }
            _map[this] = clone;
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(_includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return Engine.startCoroutine(this, _routine, null);
        }

        public Coroutine StartCoroutine(string _methodName)
        {
            return Engine.startCoroutine(this, (IEnumerator)Engine.invoke(this, Engine.find(this, _methodName), null), _methodName);
        }

        public void StopCoroutine(string _methodName)
        {
            Engine.mCoroutines.RemoveAll(_coroutine => _coroutine.mOwner == this && _coroutine.mName == _methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.mCoroutines.RemoveAll(_coroutine => _coroutine.mOwner == this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 mLocalPosition;
        [SerializeField] Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField] Vector3 mLocalScale = Vector3.one;
        Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        internal void replace(Transform _old)
        {
            mLocalPosition = _old.mLocalPosition;
            mLocalRotation = _old.mLocalRotation;
            mLocalScale = _old.mLocalScale;
            mChildren = _old.mChildren;
            mChildren.ForEach(_child => _child.mParent = this);
            mParent = _old.mParent;
            if (mParent != null)
            {
                mParent.mChildren[mParent.mChildren.IndexOf(_old)] = this;
            }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            detach();
            mParent = _parent;
            mParent?.mChildren.Add(this);
            if (_worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                mLocalScale = mParent == null ? worldScale : Vector3.divide(worldScale, mParent.lossyScale);
            }
            gameObject.awakeTree();
        }

        internal void detach()
        {
            mParent?.mChildren.Remove(this);
            mParent = null;
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : Vector3.divide(Quaternion.Inverse(mParent.rotation) * (value - mParent.position), mParent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }

    // The anchored position here is the local position: anchors and pivot are taken at the parent's centre.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
