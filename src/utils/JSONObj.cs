/*
 * Wraps a flat map from key to raw value text parsed by JsonUtils. Nested arrays are kept as text
 * and only split into objects on request through getList.
 */
using System;
using System.Collections.Generic;

namespace utils
{
    public class JSONObj
    {


        public Dictionary<String, String> map = new Dictionary<string, string>();

        public JSONObj() { }
        public JSONObj(String json)
        {
            // Text that getJsonMap rejects, such as text not wrapped in braces, leaves the map
            // empty instead of null.
            map = JsonUtils.getJsonMap(json) ?? map;
        }

        public void put(String key, String value)
        {
            // Dictionary.Add throws if the key already exists.
            map.Add(key, value);
        }

        public String get(String key)
        {
            // A missing key gives null rather than an exception.
            return map.ContainsKey(key) ? map[key] : null;
        }

        public String toString()
        {
            return JsonUtils.jsonToString(this);
        }

        public List<JSONObj> getList(String key)
        {
            return JsonUtils.getList(this, key);
        }

    }
}
