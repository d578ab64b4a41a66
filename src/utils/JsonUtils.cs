/*
 * Handles a restricted JSON-like text format with string operations and no real parser. getJsonMap
 * removes every double quote, then splits pairs at commas and keys at the first colon; a value
 * that starts with "[" runs to the first "]". Values stay raw text, and jsonToString writes them
 * back with no quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace utils
{
    class JsonUtils
    {
        public static String beg = "{";
        public static String end = "}";
        public static String bk = ",";
        public static String ek = ":";

        public static List<JSONObj> getList(JSONObj obj, String key)
        {
            String s = obj.get(key);
            if (s == null || !s.StartsWith("[") || !s.EndsWith("]"))
            {
                return null;
            }
            // Strips the brackets. Example: "[{a:1},{b:2}]" becomes "{a:1},{b:2}", which the loop
            // splits at each "}" into "{a:1}" and "{b:2}". "[]" leaves an empty string, and the
            // result is an empty list.
            s = s.Substring(1, s.Length - 2);

            List<JSONObj> ls = new List<JSONObj>();
            Int32 index = s.IndexOf(end) + 1;
            while (index > 0)
            {
                String es = s.Substring(s.IndexOf(beg), index - s.IndexOf(beg));
                // Skips one character after the element, the separating comma; when nothing is
                // left the loop ends.
                if (index + 1 <= s.Length)
                {
                    s = s.Substring(index + 1);
                    index = s.IndexOf(end) + 1;
                }
                else
                {
                    index = -1;
                }
                JSONObj m = new JSONObj(es);
                ls.Add(m);
            }
            return ls;
        }

        public static string jsonToString(JSONObj obj)
        {
            // An empty map gives null, not "{}".
            if (obj.map.Count <= 0)
            {
                return null;
            }
            StringBuilder sb = (new StringBuilder()).Append(beg);
            int c = 0;
            foreach (var kv in obj.map)
            {
                String key = kv.Key;
                String value = kv.Value;
                sb.Append(key).Append(ek).Append(value);
                if (c < obj.map.Count - 1)
                {
                    sb.Append(bk);
                }
                c++;
            }
            sb.Append(end);
            return sb.ToString();
        }

        public static Dictionary<String, String> getJsonMap(String json)
        {
            // Quotes go first, so {"a":"1"} is handled as {a:1}.
            json = json.Replace("\"", "");
            if (json == null || json.Equals("") || !json.StartsWith(beg) || !json.EndsWith(end))
            {
                return null;
            }
            // The text starts with "{", so this takes everything between the outer braces: "{a:1}"
            // gives "a:1".
            json = json.Substring(json.IndexOf(beg) + 1, json.LastIndexOf(end) - 1);
            Int32 index = json.IndexOf(bk);
            // Without a comma the whole remainder is one pair; an empty remainder ends the loop.
            if (index == -1 && json.Length > 0) index = json.Length;
            Dictionary<String, String> m = new Dictionary<string, string>();
            while (index >= 0)
            {
                String ds = json.Substring(0, index);
                Int32 indexOfBracket = ds.IndexOf("[");
                String key, value;
                // The key is the text before "[" minus the colon. Example:
                // "list:[{x:1},{y:2}],n:3" gives key "list" and value "[{x:1},{y:2}]", and the
                // next pass reads n as 3.
                if (indexOfBracket >= 0)
                {
                    index = json.IndexOf("]") + 1;
                    ds = json.Substring(0, index);
                    key = ds.Substring(0, indexOfBracket - 1);
                    value = ds.Substring(indexOfBracket);
                }
                else
                {
                    // Splits at the first colon only, so "t:12:30" gives key "t" and value
                    // "12:30".
                    String[] oe = ds.Split(new char[] { ':' }, 2);
                    key = oe[0];
                    value = oe[1];
                }
                // A repeated key makes Dictionary.Add throw.
                m.Add(key, value);
                Int32 i = index + 1;
                // Clamps the cut so that consuming the last pair leaves an empty string instead of
                // throwing.
                if (i > json.Length)
                {
                    i = json.Length;
                }
                json = json.Substring(i);
                index = json.IndexOf(bk);
                if (index == -1 && json.Length > 0)
                {
                    index = json.Length;
                }
            }
            return m;
        }

        /// <summary>
        /// Appends one pair to oldJson: add("{a:1}","b","2") gives "{a:1,b:2}". A null input or one
        /// of two characters or fewer, such as "{}", starts a new object.
        /// </summary>
        public static String add(String oldJson, String key, String value)
        {
            String json = oldJson;
            if (json != null && json.Length > 2)
            {
                json = json.Substring(1, json.Length - 2) + bk;
            }
            else
            {
                json = "";
            }

            var sd = (new StringBuilder(beg)).Append(json).Append(key).Append(ek).Append(value).Append(end);
            return sd.ToString();
        }
        public static String get(String json, String key)
        {
            // Matches the first occurrence of the key text anywhere in the string, not only at a
            // key position.
            Int32 keyIndex = json.IndexOf(key);
            if (keyIndex >= 0)
            {
                Int32 valueStart = keyIndex + key.Length + ek.Length;
                String valueAndComma = json.Substring(valueStart);
                Int32 commaIndex = valueAndComma.IndexOf(bk);
                // Without a comma the value runs to the last character, which is dropped as the
                // closing brace. Example: "{a:1,b:2}" with key "b" gives "2", and with key "a"
                // gives "1".
                if (commaIndex <= 0)
                {
                    commaIndex = valueAndComma.Length - 1;
                }
                String value = json.Substring(valueStart, commaIndex);
                return value;
            }
            return null;
        }
    }

}
