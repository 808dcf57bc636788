/*
 * Marks a store entry as regular or on sale.
 */
namespace Belrorel.ZombieDribble.Store.Constants {
    public enum StoreStatus {
        Regular,
        Sale
    }
}
