/*
 * Limits typing in the listed input fields to letters, digits and the punctuation ! . , - _ space
 * and apostrophe, by hooking each field's per-character validation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelNameValidator : MonoBehaviour
{
    public InputField[] NameFields;

    // Start is called before the first frame update
    public void Start()
    {
        foreach (var item in NameFields)
        {
            item.onValidateInput += NameValidateChar;
        }
    }
    public static char NameValidateChar(string text, int charPos, char addedChar)
    {
        return NameValidateChar(addedChar);
    }
    public static char NameValidateChar(char addedChar)
    {
        char[] validPunctuation = "!.,-_ '".ToCharArray();

        // Returning '\0' makes the InputField drop the typed character.
        if (!(Char.IsLetter(addedChar) || Char.IsNumber(addedChar) || Array.IndexOf(validPunctuation, addedChar) != -1))
            return '\0';
        else
            return addedChar;
    }
}
