// Stand-in for the Unity engine, written from what src/ calls: time, input, logging, coroutines,
// attributes and the plain parts (animator parameters, particles, curves). No rendering or animation.
// Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Time is fixed at 0.02 seconds for every frame in this stub, unlike Unity, where
        /// deltaTime is the measured length of each frame and fixedDeltaTime can be set.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode
    {
        A,
        D,
        R,
        S,
        W,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineHost.HeldKeys.Contains(key);

        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => EngineHost.Axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public enum Space
    {
        World,
        Self
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int frame;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>Keeps its parameters; plays nothing.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && (bool)value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var value) ? (float)value : 0;
    }

    /// <summary>Counts what it emitted; draws nothing.</summary>
    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; }
        public float value { get; }
    }

    /// <summary>Linear between its keys, constant beyond them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            for (var i = 0; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return i == 0 ? keys[0].value : Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
                }
            }
            return keys.Length == 0 ? 0 : keys[keys.Length - 1].value;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The header text is dropped here; Unity's HeaderAttribute keeps it in a readonly header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The limits are dropped here; Unity's RangeAttribute keeps them in readonly min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}
