using Belrorel.Framework.CrossPlatformInput;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Controllers
{
    [RequireComponent(typeof(ThirdPersonCharacter))]
    [RequireComponent(typeof(FreestyleExecutor))]
    [RequireComponent(typeof(DashExecutor))]
    [RequireComponent(typeof(KickExecutor))]
    public class ThirdPersonUserControl : MonoBehaviour
    {
        #region Attributes

        [Tooltip("Indicates whether the direction of the camera should be used when calculating the movement direction."), Header("Camera")]
        public bool useCameraDirection;

        [Tooltip("Name of the horizontal axis."), Header("Input names")]
        public string horizontalAxisName = "Horizontal";
        
        [Tooltip("Name of the vertical axis.")]
        public string verticalAxisName = "Vertical";

        [Tooltip("Name of the kick button.")]
        public string kickButtonName = "Kick";

        [Tooltip("Name of the dash button.")]
        public string dashButtonName = "Dash";

        [Tooltip("Name of the freestyle button.")]
        public string freestyleButtonName = "Freestyle";

        [Tooltip("Delay to indicate the user has effectivelly stopped (seconds)."), Header("Timer")]
        public float stoppedDelay = 0.1f;

        [Tooltip("Time with no button down to cancel freestyle that is executing (seconds).")]
        public float freestyleCancelTime = 0.5f;
        
        private ThirdPersonCharacter character; // The entity we are controlling.
        private KickExecutor kickExecutor;
        private DashExecutor dashExecutor;
        private FreestyleExecutor freestyleExecutor;

        private Transform camera; // A reference to the main camera in the scenes transform
        private Vector3 cameraForward; // The current forward direction of the camera
        private Vector3 movement; // The direction to move in

        private float lastHorizontal;
        private float lastVertical;
        private float stoppedTimer;

        private float counter;

        #endregion

        #region Events

        private void Start()
        {
            // Get the transform of the main camera
            if (UnityEngine.Camera.main != null)
            {
                camera = UnityEngine.Camera.main.transform;
            }
            else
            {
                Debug.LogWarning("Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            }

            this.character = GetComponent<ThirdPersonCharacter>();

            this.kickExecutor = GetComponent<KickExecutor>();
            this.dashExecutor = GetComponent<DashExecutor>();
            this.freestyleExecutor = GetComponent<FreestyleExecutor>();
        }

        private void OnDisable()
        {
            // Cancels every executor when this component is disabled, so no action keeps running
            // without input. Disabled before Start, it holds no executor yet.
            if (this.kickExecutor == null) return;
            this.kickExecutor.Cancel();
            this.dashExecutor.Cancel();
            this.freestyleExecutor.Cancel();
        }

        private void FixedUpdate()
        {
            float h = CrossPlatformInputManager.GetAxis(horizontalAxisName);
            float v = CrossPlatformInputManager.GetAxis(verticalAxisName);

            // Holds the last nonzero input for stoppedDelay seconds after the axes read zero, so
            // brief input dropouts do not stop the character.
            if(h == 0 && v == 0f && this.stoppedTimer < stoppedDelay)
            {
                h = lastHorizontal;
                v = lastVertical;
                // Accumulates FixedUpdate's delta, which is the fixed timestep when read inside
                // FixedUpdate.
                this.stoppedTimer += Time.deltaTime;
            }
            else
            {
                // Real input, or a zero that has lasted past stoppedDelay, resets the hold and
                // becomes the new remembered input.
                this.stoppedTimer = 0f;

                this.lastHorizontal = h;
                this.lastVertical = v;
            }

            if (useCameraDirection && camera != null)
            {
                // Calculate camera relative direction to move: 
                cameraForward = Vector3.Scale(camera.forward, new Vector3(1, 0, 1)).normalized;
                // The camera's forward is flattened onto the ground plane and normalized, so
                // camera pitch does not shorten forward movement.
                movement = v * cameraForward + h * camera.right;
            }
            else
            {
                // We use world-relative directions in the case of no main camera
                movement = v * Vector3.forward + h * Vector3.right;
            }            

            // Passes all movement to the character object
            character.Move(movement);
        }

        #endregion
    }
}
