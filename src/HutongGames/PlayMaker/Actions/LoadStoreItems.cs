/*
 * PlayMaker action that fills five FSM arrays with the StoreItem assets found under matching
 * Resources paths: skins, armors, belts, boots and consumables. It finishes in the same frame.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Store.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
  /// <summary>
  /// Loads store items data.
  /// </summary>
  [ActionCategory("Data"), Tooltip("Loads store items data.")]
  public class LoadStoreItems : FsmStateAction
  {
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Skins array list.")]
    public FsmArray skins;
    
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Armors array list.")]
    public FsmArray armors;
    
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Belts array list.")]
    public FsmArray belts;
    
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Boots array list.")]
    public FsmArray boots;
    
    [RequiredField, ArrayEditor(typeof(StoreItem)), Tooltip("Consumables array list.")]
    public FsmArray consumables;

    public override void Reset()
    {
      skins = null;
      armors = null;
      belts = null;
      boots = null;
      consumables = null;
    }

    public override void OnEnter()
    {
      // Each path is relative to a Resources folder, and LoadAll also searches its subfolders.
      LoadFromResources("Prefabs/Skins", skins);
      LoadFromResources("Prefabs/Armors", armors);
      LoadFromResources("Prefabs/Belts", belts);
      LoadFromResources("Prefabs/Boots", boots);
      LoadFromResources("Prefabs/Consumables", consumables);

      Finish();
    }

    /// <summary>
    /// Load the store items from a resources folder.
    /// </summary>
    /// <param name="path">Object path </param>
    /// <param name="array">FSM array to store the resources</param>
    private void LoadFromResources(string path, FsmArray array)
    {
      // Each call replaces the array's previous contents rather than appending, so re-entering the
      // state reloads from scratch. A path with no StoreItem assets leaves the array empty.
      array.Values = Resources.LoadAll(path, typeof(StoreItem));
    }
  }
}
