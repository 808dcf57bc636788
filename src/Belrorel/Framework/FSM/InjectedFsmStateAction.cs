using Adic;
using HutongGames.PlayMaker;

namespace Belrorel.Framework.FSM
{
    /// <summary>
    /// FSM action injected from the containers of the scene's context root when it wakes.
    /// </summary>
    public abstract class InjectedFsmStateAction : FsmStateAction
    {
        public override void Awake()
        {
            this.Inject();
        }
    }
}
