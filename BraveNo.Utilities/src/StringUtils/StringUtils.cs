using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Utilities
{
    public static class StringUtils
    {
        private static readonly char[] NotInFileNames = { '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Trims the name and drops the characters no file name may hold; folder separators and
        /// drive colons stay, so relative and full paths pass.
        /// </summary>
        public static string PrepareFileName(string fileName)
        {
            if (fileName == null)
            {
                return null;
            }
            return new string(fileName.Trim().Where(c => !NotInFileNames.Contains(c)).ToArray());
        }

        /// <summary>
        /// The name itself when unused, otherwise the name with the first free number, e.g.
        /// "Default (1)".
        /// </summary>
        public static string GetNameWithNumber(string name, List<string> existingNames)
        {
            if (existingNames == null || !existingNames.Contains(name))
            {
                return name;
            }
            int i = 1;
            while (existingNames.Contains(name + " (" + i + ")"))
            {
                i++;
            }
            return name + " (" + i + ")";
        }

        /// <summary>
        /// The text after the last separator up to the first space, e.g. "90" for "DN-90 Stamm";
        /// empty when the separator is missing.
        /// </summary>
        public static string getSymbolsAfterSeparator(string text, string separator)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(separator))
            {
                return string.Empty;
            }
            int index = text.LastIndexOf(separator, StringComparison.Ordinal);
            if (index < 0)
            {
                return string.Empty;
            }
            string rest = text.Substring(index + separator.Length).TrimStart();
            int space = rest.IndexOf(' ');
            return space < 0 ? rest : rest.Substring(0, space);
        }

        /// <summary>
        /// The symbol that follows: "9" gives "10", "A" gives "B", "Z" gives "AA", "az" gives "ba".
        /// </summary>
        public static string getNextSymbolFromSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return "1";
            }
            if (long.TryParse(symbol, out long number))
            {
                return (number + 1).ToString();
            }
            char[] chars = symbol.ToCharArray();
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                if (chars[i] == 'Z' || chars[i] == 'z')
                {
                    chars[i] = chars[i] == 'Z' ? 'A' : 'a';
                    continue;
                }
                chars[i]++;
                return new string(chars);
            }
            return (char.IsLower(symbol[0]) ? "a" : "A") + new string(chars);
        }

        public static bool IsUpper(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(c => c >= 'A' && c <= 'Z');
        }

        public static bool IsLower(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(c => c >= 'a' && c <= 'z');
        }

        /// <summary>
        /// Column number of upper-case letters: "A" is 1, "Z" 26, "AA" 27.
        /// </summary>
        public static int LetterToNumber(string letters)
        {
            return letters.Aggregate(0, (n, c) => n * 26 + (c - 'A' + 1));
        }

        public static int LetterToNumberLower(string letters)
        {
            return LetterToNumber(letters.ToUpperInvariant());
        }

        /// <summary>
        /// Undoes the %XX escapes of a stored path.
        /// </summary>
        public static string DecodeString(this string text)
        {
            return text == null ? null : Uri.UnescapeDataString(text);
        }
    }
}
