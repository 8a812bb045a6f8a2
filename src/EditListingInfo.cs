/*
 * A serializable description of one editable attribute: its label, the index that SetData matches
 * on, its current value as text, a free-text restriction hint such as "0, 99", and the kind of
 * input row to use.
 */
using UnityEngine;

[System.Serializable]
public class EditListingInfo
{
    public byte AttributeIndex;
    public string DisplayName = "Default display name";
    public string Value = "0";
    public string Restrictions = "0, 99";
    public EditListingType Type = EditListingType.Integer;

    public EditListingInfo(string displayName, byte attributeIndex, string value, string restrictions, EditListingType type)
    {
        DisplayName = displayName;
        AttributeIndex = attributeIndex;
        Value = value;
        Restrictions = restrictions;
        Type = type;
    }
    /// <summary>
    /// Leaves Restrictions empty, for attributes that have no limits.
    /// </summary>
    public EditListingInfo(string displayName, byte attributeIndex, string value, EditListingType type)
    {
        DisplayName = displayName;
        AttributeIndex = attributeIndex;
        Value = value;
        Restrictions = "";
        Type = type;
    }
    public EditListingInfo()
    {

    }
    public enum EditListingType
    {
        NoTile,
        First,
        String,
        Integer,
        Direction,
        Boolean,
        Byte
    }
}
