/*
 * Serializable pair of an int and a string, both set by the constructor.
 */
using System;

[Serializable]
public class IntAndString
{
    public IntAndString(int Int, string String)
    {
        i = Int;
        s = String;
    }

    public int i;
    public string s;
}
