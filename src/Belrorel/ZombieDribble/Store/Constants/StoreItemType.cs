/*
 * Category a store item belongs to, from skins and worn pieces to consumables.
 */
namespace Belrorel.ZombieDribble.Store.Constants {
    public enum StoreItemType {
        Skin,
        Armor,
        Belt,
        Boot,
        Consumable
    }
}
