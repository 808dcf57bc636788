using System;
using System.Collections;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using UnityEngine;

namespace Belrorel.Framework.Behaviours.Cameras
{
    /// <summary>
    /// Camera that follows the player like a hand-held camera: it goes through the states of its current state set
    /// (each an offset from the player, kept for a duration) and can hold on a state for a while.
    /// </summary>
    [AddComponentMenu("Framework/Cameras/Handcam Follow")]
    public class HandcamFollow : BaseBehaviour
    {
        /// <summary>
        /// A camera state: where the camera stands from the target, and for how long.
        /// </summary>
        [Serializable]
        public class CameraState
        {
            [Tooltip("Offset from the target.")]
            public Vector3 offset = new Vector3(0f, 6f, -6f);

            [Tooltip("Time on this state before the next one (seconds).")]
            public float duration = 3f;
        }

        /// <summary>
        /// A named set of camera states, with the index of its current state.
        /// </summary>
        [Serializable]
        public class StateSet
        {
            public string name;
            public CameraState[] states;
            public int stateIndex;
        }

        [Tooltip("Camera state sets. The first one is used on start.")]
        public StateSet[] stateSets;

        [Tooltip("How fast the camera reaches its place.")]
        public float smoothing = 3f;

        /// <summary>
        /// The followed transform, the player's.
        /// </summary>
        [Inject("Player"), HideInInspector]
        public Transform target;

        private float stateTime;
        private float holdTime;
        private Coroutine pendingChange;

        /// <summary>
        /// The current state set.
        /// </summary>
        public StateSet currentStateSet { get; private set; }

        /// <summary>
        /// Name of the current state set.
        /// </summary>
        public string currentStateSetName
        {
            get { return currentStateSet.name; }
        }

        protected override void Awake()
        {
            base.Awake();
            currentStateSet = stateSets[0];
        }

        /// <summary>
        /// Changes to the named state set at once, starting on the given state.
        /// </summary>
        public void ChangeStateSet(string name, int stateIndex)
        {
            if (pendingChange != null)
            {
                StopCoroutine(pendingChange);
                pendingChange = null;
            }

            currentStateSet = Array.Find(stateSets, set => set.name == name);
            currentStateSet.stateIndex = stateIndex;
            stateTime = 0f;
        }

        /// <summary>
        /// Changes to the named state set after a delay; a change made meanwhile replaces it.
        /// </summary>
        public void ChangeStateSet(string name, int stateIndex, float delay)
        {
            if (pendingChange != null)
            {
                StopCoroutine(pendingChange);
            }

            pendingChange = StartCoroutine(ChangeStateSetLater(name, stateIndex, delay));
        }

        /// <summary>
        /// Keeps the current state for a time, however long the state was meant to last.
        /// </summary>
        public void WaitOnCurrentState(float time)
        {
            holdTime = Mathf.Max(holdTime, time);
        }

        protected void LateUpdate()
        {
            CameraState[] states = currentStateSet.states;

            if (holdTime > 0f)
            {
                holdTime -= Time.deltaTime;
            }
            else if ((stateTime += Time.deltaTime) >= states[currentStateSet.stateIndex].duration)
            {
                currentStateSet.stateIndex = (currentStateSet.stateIndex + 1) % states.Length;
                stateTime = 0f;
            }

            Vector3 place = target.position + states[currentStateSet.stateIndex].offset;
            transform.position = Vector3.Lerp(transform.position, place, Time.deltaTime * smoothing);
            transform.LookAt(target);
        }

        private IEnumerator ChangeStateSetLater(string name, int stateIndex, float delay)
        {
            yield return new WaitForSeconds(delay);
            pendingChange = null;
            ChangeStateSet(name, stateIndex);
        }
    }
}
