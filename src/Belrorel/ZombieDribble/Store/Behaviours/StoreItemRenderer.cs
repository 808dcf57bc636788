using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Util;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Store.ValueObjects;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Store.Constants;
using HutongGames.PlayMaker;

namespace Belrorel.ZombieDribble.Store.Behaviours
{
  /// <summary>
  /// Store item renderer.
  /// </summary>
  public class StoreItemRenderer : BaseBehaviour
  {
    /// <summary>
    /// Store item. If changed, the content shown in UI will change as well.
    /// </summary>
    public StoreItem item
    {
      get
      {
        return storeItem;
      }
      set
      {
        // Every assignment redraws all fields, even for the same item, which lets pooled renderers
        // be reused for a different item.
        storeItem = value;
        DisplayItemData(storeItem);
      }
    }

    /// <summary>
    /// Localization provider.
    /// </summary>
    [Inject]
    public ILocalization localization;

    #region Basic data fields
    [Header("Basic data"), Tooltip("Title text field.")]
    public Text title;

    [Tooltip("Description text field.")]
    public Text description;

    [Tooltip("Price text field.")]
    public Text price;

    [Tooltip("Item icon.")]
    public Image icon;
    #endregion

    #region Indicator fields
    [Header("Indicators"), Tooltip("Equipped indicator.")]
    public GameObject equipped;

    [Tooltip("Feature UI for new item.")]
    public GameObject featuredNew;

    [Tooltip("Feature UI for sale item.")]
    public GameObject featuredSale;

    [Tooltip("Feature UI for free item.")]
    public GameObject featuredFree;
    #endregion

    #region Statistics fields
    [Header("Statistics"), Tooltip("Speed text field.")]
    public Text speed;

    [Tooltip("Protection text field.")]
    public Text protection;

    [Tooltip("Stamina text field.")]
    public Text stamina;

    [Tooltip("Battery text field.")]
    public Text battery;

    [Tooltip("Kick text field.")]
    public Text kick;

    [Tooltip("Duration text field.")]
    public Text duration;
    #endregion

    #region Button fields
    [Header("Buttons"), Tooltip("Buy item button.")]
    public Button buttonBuy;

    [Tooltip("Equip item button.")]
    public Button buttonEquip;
    #endregion

    private StoreItem storeItem;

    #region Unity methods
    /// <summary>
    /// Awake.
    /// </summary>
    override protected void Awake()
    {
      base.Awake();
      // Listeners are added once per instance in Awake, so reusing a pooled renderer does not
      // stack duplicate handlers.
      buttonBuy.onClick.AddListener(Buy);
      buttonEquip.onClick.AddListener(Equip);
    }
    #endregion

    /// <summary>
    /// Buy the item.
    /// </summary>
    private void Buy()
    {
      Debug.Log("Buy");
    }

    /// <summary>
    /// Equip the item.
    /// </summary>
    private void Equip()
    {
      Debug.Log("Equip");
    }

    /// <summary>
    /// Dispaly item data in the UI.
    /// </summary>
    /// <param name="item">Store item</param>
    private void DisplayItemData(StoreItem item)
    {
      SetBasicData(item);
      SetIndicators(item);
      SetStatistics(item);
      SetButtons(item);
    }

    /// <summary>
    /// Set basic data.
    /// </summary>
    /// <param name="item">Store item</param>
    private void SetBasicData(StoreItem item)
    {
      // Localization keys are built from the asset name: an asset named "Helmet" looks up
      // "HelmetTitle" and "HelmetDescription".
      title.text = localization.GetText(string.Format("{0}Title", item.name));
      description.text = localization.GetText(string.Format("{0}Description", item.name));
      // A price of 0 still prints "0", shown alongside the free badge.
      price.text = item.price.ToString();
    }

    /// <summary>
    /// Set indicators.
    /// </summary>
    /// <param name="item">Store item</param>
    private void SetIndicators(StoreItem item)
    {
      // Every indicator is set on each redraw so a reused renderer never keeps a badge from its
      // previous item.
      equipped.SetActive(false);
      featuredNew.SetActive(false);
      featuredSale.SetActive(item.status == StoreStatus.Sale);
      // The free badge depends only on price, independent of status, so a zero-priced sale item
      // shows both badges.
      featuredFree.SetActive(item.price == 0);
    }

    /// <summary>
    /// Set statistics indicators.
    /// </summary>
    /// <param name="item">Store item</param>
    private void SetStatistics(StoreItem item)
    {
      SetStatisticsData(item.attributes.speed, speed);
      SetStatisticsData(item.attributes.protection, protection);
      // Stamina and battery are the only stats that can be percentages; the rest always use the
      // signed number format.
      SetStatisticsData(item.attributes.stamina, stamina, (item.attributes.staminaValue == AttributeValue.Percentage));
      SetStatisticsData(item.attributes.battery, battery, (item.attributes.batteryValue == AttributeValue.Percentage));
      SetStatisticsData(item.attributes.kick, kick);
      SetStatisticsData(item.attributes.duration, duration);
    }

    /// <summary>
    /// Set a statistics indicator data.
    /// </summary>
    /// <param name="value">Value to be displayed</param>
    /// <param name="field">Field to display the value</param>
    /// <param name="isPercent">If is a percentage</param>
    private void SetStatisticsData(int value , Text field, bool isPercent = false)
    {
      // Zero and negative values hide the field entirely, so an item with duration 0 shows no
      // duration.
      if(value > 0)
      {
        field.gameObject.SetActive(true);
        if(isPercent)
        {
          // A value of 25 shows as "25%".
          field.text = string.Format("{0}%", value);
        }
        else
        {
          field.text = FormatUtils.NumberWithSignal(value);
        }
      }
      else
      {
        field.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Set buttons.
    /// </summary>
    /// <param name="item">Store item</param>
    private void SetButtons(StoreItem item)
    {
      // Buttons are the same for every item: buy shown, equip hidden.
      buttonEquip.gameObject.SetActive(false);
      buttonBuy.gameObject.SetActive(true);
    }
  }  
}
