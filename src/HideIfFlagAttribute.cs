using UnityEngine;

/// <summary>
/// Marks a field to be hidden in the inspector according to a boolean found at PropertyPath.
/// </summary>
public class HideIfFlagAttribute : PropertyAttribute
{
    /// <summary>
    /// Relative serialized field path to boolean flag. For example, "..propertyName".
    /// </summary>
    public string PropertyPath { get; set; }
    public bool HideValue { get; set; }

    public HideIfFlagAttribute(string propertyPath, bool hideValue = true)
    {
        PropertyPath = propertyPath;
        this.HideValue = hideValue;
    }
}

public class HideIfNotNullAttribute : PropertyAttribute
{
    public string PropertyPath { get; set; }

    public HideIfNotNullAttribute(string propertyPath)
    {
        PropertyPath = propertyPath;
    }
}
