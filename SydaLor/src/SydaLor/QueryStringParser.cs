/*
 * Parses an ampersand-separated key=value string into a lookup that ignores case and unescapes
 * values. When a transform is supplied, every lookup result passes through it.
 */
using System;
using System.Collections.Generic;

namespace SydaLor
{
    class QueryStringParser
    {
        /// <summary>
        /// Keys are stored lower-cased so that lookups ignore case, and a repeated key keeps its
        /// last value.
        /// </summary>
        private Dictionary<string, string> _keyValuePairs;
        private Func<string, string> _transform;

        public QueryStringParser(string QueryString)
        {
            _transform = null;
            Parse(QueryString);
        }

        public QueryStringParser(string QueryString, Func<string, string> Transform)
        {
            _transform = Transform;
            Parse(QueryString);
        }

        private void Parse(string queryString)
        {
            _keyValuePairs = new Dictionary<string, string>();

            if (queryString == null)
                return;

            var keyValuePairs = queryString.Split('&');
            foreach (var keyValuePair in keyValuePairs)
            {
                // Splitting only on the first '=' keeps any later '=' in the value; for example,
                // 'x=a%2Bb%3D' gives key 'x' and value 'a+b='.
                var arrKeyValue = keyValuePair.Split(new char[] { '=' }, 2);
                // A bare part such as 'Open' is stored under key 'open' with value 'Open', without
                // unescaping. An empty input string stores an empty key, while a null input leaves
                // the map empty.
                if (arrKeyValue.Length == 1)
                {
                    string Key = arrKeyValue[0].ToLower();
                    string Value = arrKeyValue[0];
                    _keyValuePairs[Key] = Value;
                    continue;
                }

                if (arrKeyValue.Length == 2)
                {
                    string Key = arrKeyValue[0].ToLower();
                    string Value = Uri.UnescapeDataString(arrKeyValue[1]); // a browser percent-encodes Base64's '=' and '+'
                    _keyValuePairs[Key] = Value;
                    continue;
                }

                // For other cases, just ignore
            }
        }

        /// <summary>
        /// The key must not be null, because it is lower-cased first. A missing key yields null,
        /// and the transform, if one is set, still runs on that null, so it must accept null.
        /// </summary>
        public string this[string key]
        {
            get
            {
                key = key.ToLower();
                string value = null;
                if (_keyValuePairs.ContainsKey(key))
                {
                    value = _keyValuePairs[key];
                }
                if (_transform != null)
                {
                    value = _transform(value);
                }
                return value;
            }
        }
    }
}
