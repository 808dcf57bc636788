/*
 * Tag strings that tell player objects apart from enemy objects, kept in one place.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public static class GameObjectTag {
        public const string PLAYER = "Player";
        public const string ENEMY = "Enemy";
    }
}
