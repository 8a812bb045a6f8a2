/*
 * Shows one editable attribute of a tile as a UI row, keeping the value as a string and showing it
 * in an input field, a toggle or a row of buttons, depending on Type. Edits come in through
 * SetValue, SetValueFromInputField or SetValueFromToggle. Each stores the raw string, cleans it
 * against Restrictions (the toggle path skips this), redraws the widgets with Set and then calls
 * ApplyToTile on the owning EditLister. ToDataEntry turns the string back into a typed entry keyed
 * by AttributeIndex for saving. Restrictions is a character whitelist for String and Direction and
 * a "min, max" pair for Integer and Byte.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditListing : Listing
{
    public string DisplayName = "";
    /// <summary>
    /// Key put into every CompactableDataEntry that ToDataEntry returns.
    /// </summary>
    public byte AttributeIndex;

    public EditListingInfo.EditListingType Type;

    [Space]
    public string Value;
    [Space]
    public Text NameText;
    /// <summary>
    /// Its format depends on Type; Integer and Byte need exactly ", " between the bounds, e.g. "0,
    /// 10", or the split below yields one element.
    /// </summary>
    public string Restrictions = "";
    public Text RestrictionText;

    public InputField ValueInput;
    public Toggle ValueToggle;
    /// <summary>
    /// For Direction, the button whose index equals the parsed Value gets HighlightButtonColor and
    /// all others get DefaultButtonColor.
    /// </summary>
    public Button[] Buttons;
    public Color32 DefaultButtonColor;
    public Color32 HighlightButtonColor;

    /// <summary>
    /// This is used to set the value of UI elements native to the listing and changes as the type of listing changes.
    /// It should be override'd for each specialised behaviour required.
    /// </summary>
    public override void Set()
    {
        NameText.text = DisplayName;

        // The hint is only rewritten when a hint label exists and a restriction is set; otherwise
        // it keeps its previous text.
        if (RestrictionText != null && Restrictions != "")
        {
            if (Type == EditListingInfo.EditListingType.String)
            {
                RestrictionText.text = "Limited to following characters: " + Restrictions;
            }
            else if (Type == EditListingInfo.EditListingType.Integer)
            {
                // "-5, 20" splits into "-5" and "20", which are shown as "Limited to: -5-20".
                string[] restrictionValues = Restrictions.Split(new string[] { ", " }, System.StringSplitOptions.None);

                int minValue = int.Parse(restrictionValues[0]);
                int maxValue = int.Parse(restrictionValues[1]);

                RestrictionText.text = "Limited to: " + minValue +
                    "-" + maxValue;
            }
            else if (Type == EditListingInfo.EditListingType.Byte)
            {
                string[] restrictionValues = Restrictions.Split(new string[] { ", " }, System.StringSplitOptions.None);

                // Only the shown bounds are clamped to the byte range, so "-3, 300" is shown as
                // "Limited to: 0-255".
                int minValue = Mathf.Clamp(int.Parse(restrictionValues[0]), 0, 255);
                int maxValue = Mathf.Clamp(int.Parse(restrictionValues[1]), 0, 255);

                RestrictionText.text = "Limited to: " + minValue +
                    "-" + maxValue;
            }
            else if (Type == EditListingInfo.EditListingType.Boolean)
            {
                RestrictionText.text = Restrictions;
            }
            else if (Type == EditListingInfo.EditListingType.First)
            {
            }
            else
            {
                Debug.LogWarning("Set was called for an EditListing of a type that hasn't been setup for this. " +
                    "It should be added at the location of this warning.");
            }
        }
        

        // Writing Value back into the widgets makes the cleaned value replace whatever the user
        // typed.
        if (Type == EditListingInfo.EditListingType.String ||
            Type == EditListingInfo.EditListingType.Integer ||
            Type == EditListingInfo.EditListingType.Byte)
        {
            ValueInput.text = Value;
        }
        else if (Type == EditListingInfo.EditListingType.Direction)
        {
            int v = 0;
            // If Value doesn't parse, v stays 0 and the first button is highlighted.
            int.TryParse(Value, out v);
            for (int i = 0; i < Buttons.Length; i++)
            {
                if (i == v)
                {
                    Buttons[i].image.color = HighlightButtonColor;
                }
                else
                {
                    Buttons[i].image.color = DefaultButtonColor;
                }
            }
        }
        else if (Type == EditListingInfo.EditListingType.Boolean)
        {
            bool v;
            // If Value doesn't parse as a bool, the toggle keeps its current state.
            if (bool.TryParse(Value, out v))
            {
                ValueToggle.isOn = v;
            }
        }
        else if (Type == EditListingInfo.EditListingType.First || Type == EditListingInfo.EditListingType.Direction) { }
        else
        {
            Debug.LogWarning("Set was called for an EditListing of a type that hasn't been setup for this. " +
                    "It should probably be added at the location of this warning.");
        }

    }

    // Events for different listing types
    public void ApplyToTile()
    {
        ((EditLister)lister).ApplyToTile();
    }
    /// <summary>
    /// Order matters: clean first, so Set shows the cleaned value, then hand the result to the
    /// lister.
    /// </summary>
    public void SetValue(string NewValue)
    {
        Value = NewValue;
        ApplyRestrictions();
        Set();
        ApplyToTile();
    }
    public void SetValueFromInputField()
    {
        Value = ValueInput.text;
        ApplyRestrictions();
        Set();
        ApplyToTile();
    }
    /// <summary>
    /// Skips ApplyRestrictions because a Boolean type has no branch there and would only log a
    /// warning.
    /// </summary>
    public void SetValueFromToggle()
    {
        Value = ValueToggle.isOn.ToString();
        Set();
        ApplyToTile();
    }


    /// <summary>
    /// Rewrites Value in place so that it obeys Restrictions for the current Type; for Boolean and
    /// other unhandled types it only logs a warning.
    /// </summary>
    public void ApplyRestrictions()
    {
        if (Type == EditListingInfo.EditListingType.String)
        {
            if (Restrictions != "")
            {
                string revalue = "";
                // Keeps only whitelisted characters: with Restrictions "abc", Value "a1b" becomes
                // "ab".
                for (int i = 0; i < Value.Length; i++)
                {
                    if (Restrictions.Contains(Value[i].ToString()))
                    {
                        revalue += Value[i];
                    }
                }
                Value = revalue;
            }
        }
        else if (Type == EditListingInfo.EditListingType.Integer ||
            Type == EditListingInfo.EditListingType.Byte)
        {
            if (Restrictions != "")
            {
                int i;
                if (int.TryParse(Value, out i))
                {
                    string[] restrictionValues = Restrictions.Split(new string[] { ", " }, System.StringSplitOptions.None);
                    int minValue = int.Parse(restrictionValues[0]);
                    int maxValue = int.Parse(restrictionValues[1]);

                    // With Restrictions "0, 10", Value "42" becomes "10" and "-3" becomes "0".
                    Value = Mathf.Clamp(i, minValue, maxValue).ToString();
                }
                else
                {
                    Debug.LogWarning("ApplyRestrictions was called for an EditListing of \"Integer\"/\"Byte\"-type and the input isn't a proper integer. " +
                        "Maybe there is an inputfield that is not set to string?");
                    // Falls back to stripping non-numeric characters, allowing '-' only as the
                    // first character: "1-2x" becomes "12" and "-4a" becomes "-4". The result is
                    // not clamped.
                    string revalue = "";
                    string allowedChars = "-0123456789";
                    for (int i2 = 0; i2 < Value.Length; i2++)
                    {
                        if (allowedChars.Contains(Value[i2].ToString()))
                        {
                            revalue += Value[i2];
                        }
                        if (i2 == 0)
                            allowedChars = allowedChars.Substring(1);
                    }
                    Value = revalue;
                }
            }
        }
        else if (Type == EditListingInfo.EditListingType.Direction)
        {
            // Clamps to 0-3 first, so "7" becomes "3". The whitelist below can then empty it: with
            // Restrictions "02", "3" becomes "", which Set shows as index 0.
            Value = Mathf.Clamp(int.Parse(Value), 0, 3).ToString();
            if (Restrictions != "")
            {
                string revalue = "";
                for (int i = 0; i < Value.Length; i++)
                {
                    if (Restrictions.Contains(Value[i].ToString()))
                    {
                        revalue += Value[i];
                    }
                }
                Value = revalue;
            }
        }
        else if (Type == EditListingInfo.EditListingType.First)
        {
            Debug.LogWarning("ApplyRestrictions was called for an EditListing of the \"First\"-type. " +
                "This makes no sense and shouldn't happen. Maybe There is an error or possibly an EditListing is marked as the \"First\"-type when it shouldn't be.");
        }
        else
        {
            Debug.LogWarning("ApplyRestrictions was called for an EditListing of a type that hasn't been setup for this. " +
                "It should be added at the location of this warning.");
        }
    }

    /// <summary>
    /// This is used to create a datapoint for formatting the tile data properly when saving.
    /// </summary>
    /// <returns></returns>
    public CompactableDataEntry ToDataEntry()
    {
        // Boolean reads the toggle itself rather than Value.
        if (Type == EditListingInfo.EditListingType.String)
        {
            return new CompactableDataEntry(AttributeIndex, Value);
        }
        else if (Type == EditListingInfo.EditListingType.Boolean)
        {
            return new CompactableDataEntry(AttributeIndex, ValueToggle.isOn);
        }
        else if (Type == EditListingInfo.EditListingType.Byte ||
                Type == EditListingInfo.EditListingType.Direction)
        {
            byte newValue = 0;
            // An unparseable or out-of-range value such as "300" or "-1" is saved as 0.
            if (byte.TryParse(Value, out newValue))
            {
                return new CompactableDataEntry(AttributeIndex, newValue);
            }
            else
            {
                return new CompactableDataEntry(AttributeIndex, (byte)0);
            }
        }
        else if (Type == EditListingInfo.EditListingType.Integer)
        {
            int newValue = 0;
            if (int.TryParse(Value, out newValue))
            {
                return new CompactableDataEntry(AttributeIndex, newValue);
            }
            else
            {
                return new CompactableDataEntry(AttributeIndex, 0);
            }
        }

        // Any other type, such as First, is saved as its raw string.
        return new CompactableDataEntry(AttributeIndex, Value);
    }

    /// <summary>
    /// Copy this ListType to the Clipboard.
    /// </summary>
    public void Copy()
    {
        ((EditLister)lister).Copy();
    }
    public void Paste()
    {
        ((EditLister)lister).Paste();
    }
}
