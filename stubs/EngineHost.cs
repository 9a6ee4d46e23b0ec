// Stand-in for the Unity engine, written from what src/ calls: the part of the engine that loads
// objects, sends the lifecycle messages, runs frames, coroutines and destroys, and holds the input
// devices' state. The example host and the tests drive it. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;

        /// <summary>The keys held down during the frames that run next.</summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        /// <summary>Input axes ("Mouse X", "Mouse Y") by name, read each frame.</summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        /// <summary>Drops every object and restarts time and input, as a new scene.</summary>
        public static void Reset()
        {
            // Marks everything destroyed without sending OnDisable or OnDestroy, whereas Unity
            // sends both to live scripts when their scene is unloaded.
            foreach (var gameObject in objects)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(component => component.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Physics.overlaps.Clear();
            HeldKeys.Clear();
            Axes.Clear();
            frameCount = 0;
            Time.time = 0;
        }

        /// <summary>A project layer, as declared in Unity's project settings.</summary>
        public static void DeclareLayer(int layer, string name)
        {
            LayerMask.layers[name] = layer;
        }

        /// <summary>An object kept out of the scene; Instantiate clones it into the scene.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        /// <summary>Gives serialized fields their values by name, as Unity does when it loads an object.</summary>
        public static T Load<T>(T target, params (string name, object value)[] fields)
        {
            foreach (var (name, value) in fields)
            {
                var field = FieldsOf(target.GetType()).FirstOrDefault(f => f.Name == name || f.Name == $"<{name}>k__BackingField");
                if (field == null)
                {
                    throw new ArgumentException($"{target.GetType().Name} has no field {name}");
                }
                field.SetValue(target, value);
            }
            return target;
        }

        /// <summary>Runs frames at the fixed step: FixedUpdate, physics, Update, coroutines, LateUpdate, destroys.</summary>
        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                frameCount++;
                // Each frame is exactly one fixed step, so FixedUpdate and Update run once per
                // frame at the same time. In Unity, frames have their own deltaTime, and
                // FixedUpdate may run zero or several times in one frame.
                Time.time = frameCount * Time.fixedDeltaTime;
                SendToAll("FixedUpdate");
                Physics.Step();
                SendToAll("Update");
                foreach (var coroutine in coroutines.ToArray())
                {
                    if (!coroutine.done && coroutine.frame < frameCount && Time.time >= coroutine.resumeAt)
                    {
                        Step(coroutine);
                    }
                }
                coroutines.RemoveAll(coroutine => coroutine.done);
                SendToAll("LateUpdate");
                foreach (var pending in pendingDestroys.Where(pending => pending.time <= Time.time).ToArray())
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
        }

        static void SendToAll(string message)
        {
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.isActiveAndEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                if (behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Calls a message by name, private ones too; the most derived class's method wins.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, Members);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Console.Error.WriteLine(exception.InnerException);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                }
                else
                {
                    // Any yielded value other than WaitForSeconds resumes the coroutine next
                    // frame. This includes a nested IEnumerator or Coroutine, which Unity waits on
                    // until it finishes.
                    coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                coroutine.done = true;
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.isActiveAndEnabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour monoBehaviour && monoBehaviour.awoken && behaviour.gameObject.activeInHierarchy)
            {
                Send(monoBehaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Applies a change and sends Awake, OnEnable or OnDisable where it turns objects on or off.</summary>
        internal static void ChangeActivity(GameObject root, Action change)
        {
            var tree = Tree(root).ToList();
            var before = tree.Select(o => o.activeInHierarchy).ToList();
            change();
            for (var i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i])
                {
                    continue;
                }
                foreach (var behaviour in tree[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (before[i])
                    {
                        if (behaviour.awoken && behaviour.enabled)
                        {
                            Send(behaviour, "OnDisable");
                        }
                        behaviour.StopAllCoroutines();
                    }
                    else
                    {
                        Wake(behaviour);
                    }
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return root.transform.children.SelectMany(child => Tree(child.gameObject)).Prepend(root);
        }

        internal static void Destroy(Object target, float delay)
        {
            pendingDestroys.Add((target, Time.time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is Component component)
            {
                // No OnDestroy is sent when a component or object is destroyed here, unlike Unity,
                // which sends it to behaviours that have been awoken.
                if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "OnDisable");
                }
                (component as MonoBehaviour)?.StopAllCoroutines();
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var gameObject = (GameObject)target;
            var tree = Tree(gameObject).ToList();
            ChangeActivity(gameObject, () => tree.ForEach(o => o.destroyed = true));
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (var destroyed in tree)
            {
                destroyed.components.ForEach(c => c.destroyed = true);
                objects.Remove(destroyed);
            }
        }

        /// <summary>Instantiate: copies the object's tree with its serialized field values; references to parts of
        /// the copied tree point at the copy's own parts.</summary>
        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? pose) where T : Object
        {
            var source = original is Component component ? component.gameObject : (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            var root = CopyTree(source, copies);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in copies)
            {
                foreach (var field in FieldsOf(from.GetType()).Where(IsSerialized))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), copies));
                }
            }
            ChangeActivity(root, () =>
            {
                root.transform.SetParent(parent, false);
                if (pose != null)
                {
                    root.transform.SetPositionAndRotation(pose.Value.position, pose.Value.rotation);
                }
                root.isPrefab = false;
            });
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf, isPrefab = true };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, copies);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.isPrefab = false;
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object reference)
            {
                return copies.TryGetValue(reference, out var copy) ? copy : reference;
            }
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is IList list)
            {
                var type = list.GetType();
                var listCopy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
                for (var i = 0; i < list.Count; i++)
                {
                    var item = CopyValue(list[i], copies);
                    if (type.IsArray)
                    {
                        listCopy[i] = item;
                    }
                    else
                    {
                        listCopy.Add(item);
                    }
                }
                return listCopy;
            }
            if (!IsSerializable(value.GetType()))
            {
                return value;
            }
            var objectCopy = Activator.CreateInstance(value.GetType(), true);
            foreach (var field in FieldsOf(value.GetType()).Where(IsSerialized))
            {
                field.SetValue(objectCopy, CopyValue(field.GetValue(value), copies));
            }
            return objectCopy;
        }

        /// <summary>AddComponent: a null serializable field (a list, a UnityEvent, a [Serializable] class) gets
        /// a new instance, as Unity's serializer gives it.</summary>
        internal static void CreateSerializedDefaults(Component component)
        {
            foreach (var field in FieldsOf(component.GetType()).Where(IsSerialized))
            {
                var type = field.FieldType;
                if (field.GetValue(component) == null && IsSerializable(type) && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }

        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members))
                {
                    yield return field;
                }
            }
        }

        /// <summary>A class marked [Serializable], such as a list; delegates are not serialized.</summary>
        static bool IsSerializable(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
        }

        static bool IsSerialized(FieldInfo field)
        {
            // A public field marked NonSerialized still counts as serialized here, whereas Unity
            // leaves it out.
            return !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }
    }
}
