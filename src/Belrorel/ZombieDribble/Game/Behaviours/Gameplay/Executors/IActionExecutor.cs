/*
 * A gameplay action that can be checked, started, cancelled and asked whether it is still running.
 */
namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors {

    public interface IActionExecutor {
        void Execute ();
        void Cancel ();
        bool CanExecute ();
        bool IsRunning ();
    }
}
