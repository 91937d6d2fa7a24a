/*
 * Converts the five XML special characters to their entity forms and back with one table, applying
 * each entry in turn as a whole-string Replace; isToXaml picks the direction, with true meaning
 * character to entity.
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Design
{
    public sealed class XamlSpecialCharacters
    {
        private readonly Dictionary<char, string> rSpecialCharacterDict = new Dictionary<char, string>();

        public XamlSpecialCharacters()
        {
            rSpecialCharacterDict.Add('&', "&amp;");
            rSpecialCharacterDict.Add('<', "&lt;");
            rSpecialCharacterDict.Add('>', "&gt;");
            rSpecialCharacterDict.Add('\"', "&quot;");
            rSpecialCharacterDict.Add('\'', "&apos;");
        }

        public string Replace(string text, bool isToXaml)
        {
            foreach (var item in rSpecialCharacterDict)
                text = text.Replace(isToXaml ? item.Key.ToString() : item.Value, isToXaml ? item.Value : item.Key.ToString());

            return text;
        }
    }
}
