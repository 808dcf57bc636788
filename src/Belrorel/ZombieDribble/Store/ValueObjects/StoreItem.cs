using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Store.Constants;

namespace Belrorel.ZombieDribble.Store.ValueObjects
{
  /// <summary>
  /// Store item.
  /// </summary>
  public class StoreItem : ScriptableObject
  {
    /// <summary>
    /// Type of the store item.
    /// </summary>
    public StoreItemType itemType;

    /// <summary>
    /// Price of the item.
    /// </summary>
    public int price;

    /// <summary>
    /// Status of the item.
    /// </summary>
    public StoreStatus status;

    /// <summary>
    /// Attributes of the item.
    /// </summary>
    public StoreItemAttributes attributes;
  }
}
