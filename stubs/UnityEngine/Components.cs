// Stand-ins for Unity's built-in components, written for this project's callers. No engine runs behind them:
// the Animator holds parameters and a current state (there are no clips, so the host sets deltaPosition and plays
// states), Rigidbody velocity moves its body each fixed step, Physics.Raycast tests a sphere around each active
// collider, and renderers, particles, cameras, agents and audio sources keep and record what they are told.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    #region Animation
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName) { this.stateName = stateName; }

        /// <summary>Matches the state's name, alone or after its layer ("Base Layer.Idle").</summary>
        public bool IsName(string name)
        {
            return stateName != null && (stateName == name || name.EndsWith("." + stateName));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        private string currentState;

        [SerializeField] private float m_Speed = 1f;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        /// <summary>Root motion of the last frame. There are no clips, so the host sets it.</summary>
        public Vector3 deltaPosition { get; set; }

        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        /// <summary>Moves the parameter toward the value, reaching it in about dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            float t = dampTime > 0f ? deltaTime / (dampTime + deltaTime) : 1f;
            floats[name] = current + (value - current) * t;
        }

        /// <summary>Reads a bool, or whether a trigger is set, as Unity does for both kinds.</summary>
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) ? v : triggers.Contains(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        /// <summary>Stand-in only: puts a behaviour on a state, as the animator controller asset does.</summary>
        public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!stateBehaviours.ContainsKey(stateName)) stateBehaviours[stateName] = new List<StateMachineBehaviour>();
            stateBehaviours[stateName].Add(behaviour);
        }

        public void Play(string stateName)
        {
            List<StateMachineBehaviour> behaviours;
            if (currentState != null && stateBehaviours.TryGetValue(currentState, out behaviours))
                foreach (var behaviour in behaviours) behaviour.OnStateExit(this, new AnimatorStateInfo(currentState), 0);
            currentState = stateName;
            if (stateBehaviours.TryGetValue(stateName, out behaviours))
                foreach (var behaviour in behaviours) behaviour.OnStateEnter(this, new AnimatorStateInfo(stateName), 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(currentState); }
    }
    #endregion

    #region Physics
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        [SerializeField] private RigidbodyConstraints m_Constraints;

        public Vector3 velocity { get; set; }

        /// <summary>Rotations that physics may not change. Nothing here rotates a body.</summary>
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        /// <summary>Moves the body by its velocity over one fixed step.</summary>
        internal void Step(float deltaTime) { transform.position += velocity * deltaTime; }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The radius of the sphere that stands for this collider in raycasts.</summary>
        internal virtual float Radius { get { return 0.5f; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>The sphere around the capsule.</summary>
        internal override float Radius { get { return Mathf.Max(radius, height / 2f); } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest active collider whose sphere the ray enters within maxDistance. A collider that holds
        /// the origin is not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (var collider in EngineHost.Live<Collider>().Where(c => c.enabled))
            {
                var toCenter = collider.transform.position - origin;
                float radius = collider.Radius;
                if (toCenter.sqrMagnitude <= radius * radius) continue;
                float along = Vector3.Dot(toCenter, direction);
                float gap = toCenter.sqrMagnitude - along * along;
                if (along <= 0f || gap > radius * radius) continue;
                float distance = along - Mathf.Sqrt(radius * radius - gap);
                if (distance > nearest) continue;
                nearest = distance;
                hitInfo = new RaycastHit { collider = collider, distance = distance, point = origin + direction * distance };
            }
            return hitInfo.collider != null;
        }
    }
    #endregion

    #region Rendering
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>There is no camera culling here, so the host says what is in view.</summary>
        public bool isVisible { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    /// <summary>Stand-in only: sprites have no texture here, so the host makes them by name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
    #endregion

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
    }

    #region Audio
    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: the clips this source played, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public bool mute;
        public bool loop;
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }
    }
    #endregion
}
