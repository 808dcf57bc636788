/*
 * PlayMaker action that rebuilds the store list UI. On entering its state, it despawns everything
 * in the named pool. If the FSM array holds entries, it spawns one prefab per entry under the
 * parent and assigns the item to its StoreItemRenderer, whose setter redraws the row. An empty
 * array shows emptyUI instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Store.ValueObjects;
using Belrorel.ZombieDribble.Store.Behaviours;

namespace HutongGames.PlayMaker.Actions
{
  /// <summary>
  /// Displays store items.
  /// </summary>
  [ActionCategory("UI"), Tooltip("Displays player attributes.")]
  public class DisplayStoreItems : InjectedFsmStateAction
  {
    /// <summary>
    /// Pool service provider.
    /// </summary>
    [Inject]
    public IObjectPool pool
    {
      set;
      get;
    }

    [RequiredField, Tooltip("Parent game object to add items.")]
    public RectTransform parent;

    [RequiredField, Tooltip("Store item UI prefab.")]
    public Transform prefab;

    [RequiredField, Tooltip("Store items pool name.")]
    public FsmString poolName;

    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Store items array list.")]
    public FsmArray list;
    
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Game object to be activated when the list is empty.")]
    public GameObject emptyUI;

    public override void Reset()
    {
      parent = null;
      prefab = null;
      poolName = "StoreItemsUI";
      list = null;
      emptyUI = null;
    }

    public override void OnEnter()
    {
      // Despawning first keeps rows from an earlier entry from staying on screen beside the new
      // ones.
      pool.DespawnAll(poolName.Value);

      var entries = list.Values;
      if(entries.Length > 0)
      {
        emptyUI.SetActive(false);
        for(int i = 0; i < entries.Length; i++)
        {
          // The cast assumes every entry is a StoreItem; any other object type throws
          // InvalidCastException.
          var item = (StoreItem)entries[i];
          Transform itemUI = pool.Spawn(poolName.Value, prefab);
          // Passing false keeps the prefab's local layout values instead of preserving its world
          // position under the new parent.
          itemUI.SetParent(parent, false);
          itemUI.GetComponent<StoreItemRenderer>().item = item;
        }
      }
      else
      {
        emptyUI.SetActive(true);
      }

      Finish();
    }
  }
}
