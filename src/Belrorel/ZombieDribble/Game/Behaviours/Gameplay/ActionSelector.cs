/*
 * Defers a choice between freestyle and dash to LateUpdate. Execute only raises a flag, and
 * LateUpdate then runs freestyle when it can, or dash otherwise.
 */
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay
{
    /// <summary>
    /// This behaviour selects which action executor to execute when the <c>Execute</c> method is called.
    /// <para>The selected action will be executed at the end of the frame.</para>
    /// </summary>
    [AddComponentMenu("Game/Gameplay/Action Selector")]
    [RequireComponent(typeof(DashExecutor))]
    [RequireComponent(typeof(FreestyleExecutor))]
    public class ActionSelector : BaseBehaviour
    {
        private DashExecutor dashExecutor;
        private FreestyleExecutor freestyleExecutor;
        /// <summary>
        /// Stays true from Execute until Cancel, so LateUpdate repeats the selection in every frame
        /// in between.
        /// </summary>
        private bool executing;

        protected override void Awake()
        {
            base.Awake();
            this.dashExecutor = GetComponent<DashExecutor>();
            this.freestyleExecutor = GetComponent<FreestyleExecutor>();
        }

        public void Execute()
        {
            this.executing = true;
        }

        public void LateUpdate()
        {
            if(this.executing)
            {
                // Freestyle wins when both can run; dash runs only when freestyle cannot.
                if(this.freestyleExecutor.CanExecute())
                {
                    this.freestyleExecutor.Execute();
                }
                else if (this.dashExecutor.CanExecute())
                {
                    this.dashExecutor.Execute();
                }
            }
        }

        /// <summary>
        /// Lowers the flag and cancels both executors, which ends any selection in progress.
        /// </summary>
        public void Cancel()
        {
            this.executing = false;
            this.freestyleExecutor.Cancel();
            this.dashExecutor.Cancel();
        }
    }
}
