using UnityEngine;

/// <summary>
/// Shows a string field as a choice of the project's tags.
/// </summary>
public class TagSelectorAttribute : PropertyAttribute
{
}

/// <summary>
/// Shows an int field as a choice of the project's layers.
/// </summary>
public class LayerSelectorAttribute : PropertyAttribute
{
}
