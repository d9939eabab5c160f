/*
 * Converts ASCII digits to Persian digit characters and reverses strings. fd replaces each of the
 * ten digits in turn, so "12:05" becomes "۱۲:۰۵", and other characters pass through.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public static class FarsiDigit
{
    public static Dictionary<char,char> EngToFarsi = new Dictionary<char, char>
    {
        { '0', '۰' }, { '1', '۱' }, { '2', '۲' }, { '3', '۳' }, { '4', '۴' }, { '5', '۵' }, { '6', '۶' }, { '7', '۷' }, { '8', '۸' }, { '9', '۹' }
    };
    public static string fd(string s)
    {
        foreach (KeyValuePair<char,char> item in EngToFarsi)
        {
            if (s.Contains(item.Key))
            {
                s = s.Replace(item.Key, item.Value);
            }
        }

        return s;
        
    }
    /// <summary>
    /// Reverses UTF-16 code units, so surrogate pairs and combining marks come apart.
    /// </summary>
    public static string Reverse(string s)
    {
        char[] f = s.ToCharArray();
        Array.Reverse(f);
        return new string(f);
    }
}
