/*
 * Parses text values into typed values, lists, nested lists and dictionaries. Lists use ',' and
 * '|' as separators: the flat parser treats both alike, while the nested parser splits rows on ','
 * and items on '|'. The dictionary parsers build on the nested string parser and convert each item
 * with the generic StringToValue, which also reads 0 and 1 as bool. The non-generic StringToValue
 * handles strings and value types directly, and for any other type it looks up the eight
 * registered list shapes in typeFuncs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cymevel.Mercenary2
{
    public static class LJStringConverter
    {
        /// <summary>
        /// Maps each supported list type to its parser. The static constructor fills it once, and
        /// after that it is only read.
        /// </summary>
        private static Dictionary<Type, Func<string, object>> typeFuncs;

        static LJStringConverter()
        {
            typeFuncs = new Dictionary<Type, Func<string, object>>();
            typeFuncs.Add(typeof(List<int>), StringToList<int>);
            typeFuncs.Add(typeof(List<string>), StringToList<string>);
            typeFuncs.Add(typeof(List<bool>), StringToList<bool>);
            typeFuncs.Add(typeof(List<float>), StringToList<float>);
            typeFuncs.Add(typeof(List<List<int>>), StringToListList<int>);
            typeFuncs.Add(typeof(List<List<bool>>), StringToListList<bool>);
            typeFuncs.Add(typeof(List<List<string>>), StringToListList<string>);
            typeFuncs.Add(typeof(List<List<float>>), StringToListList<float>);
        }

        public static object StringToValue(string str, Type t, bool checkSpecialChar)
        {
            if (string.IsNullOrEmpty(str))
            {
                // Empty or null text yields null even when t is a value type, so the result cannot
                // be unboxed straight to an int.
                return null;
            }
            else if (t == typeof(string))
            {
                if (checkSpecialChar)
                    return str.Replace("\\n", "\n").Replace("\\r", "\r").Replace("\\t", "\t");
                else
                    return str;
            }
            else if (t.IsValueType)
            {
                // Value types go through Convert.ChangeType with the invariant culture, so "1"
                // does not parse as bool here, unlike the generic overload.
                return Convert.ChangeType(str, t, CultureInfo.InvariantCulture);
            }

            // Any other type, including a list shape not registered above, makes the dictionary
            // lookup throw KeyNotFoundException.
            return typeFuncs[t].Invoke(str);
        }
		/// <summary>
		/// 转换字符串数字格式为字符串输出格式，子表服务器下发过来的格式为\\n
		/// 在客户端xls表为\n
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="str">String.</param>
		/// <param name="checkSpecialChar">检查\\n.</param>
		public static string StringToString(string str, bool checkSpecialChar)
        {
            if (string.IsNullOrEmpty(str))
            {
                // Unlike StringToValue, empty input gives string.Empty, never null.
                return string.Empty;
            }
            if (checkSpecialChar)
            {
                // Replaces the two-character sequences backslash-n, backslash-r and backslash-t
                // with a real newline, carriage return and tab.
                return str.Replace("\\n", "\n").Replace("\\r", "\r").Replace("\\t", "\t");
            }
            else
            {
                return str;
            }
        }

        public static T StringToValue<T>(this string str) where T : struct
        {
            if (string.IsNullOrEmpty(str))
            {
                return default(T);
            }

            if (typeof(T) == typeof(bool))
            {
                // Only the exact texts 0 and 1 are mapped. Other numbers such as 2 reach
                // Convert.ChangeType and throw FormatException.
                if (str == "0") { str = "false"; }
                else if (str == "1") { str = "true"; }
            }

            return (T)Convert.ChangeType(str, typeof(T), CultureInfo.InvariantCulture);
        }

        public static List<T> StringToList<T>(string str)
        {
            var list = new List<T>();
            if (!string.IsNullOrEmpty(str))
            {
                var arr = new char[] { ',', '|' };
                // Commas and bars split equally and empty pieces are dropped, so "1,,2|3" gives
                // [1, 2, 3]. Items parsed as bool here do not get the 0/1 mapping.
                var strArr = str.Split(arr);
                foreach (var item in strArr)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        list.Add((T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
                    }
                }
            }
            return list;
        }

		/// <summary>
		/// 指定字符的转换
		/// </summary>
		public static List<T> StringToList<T>(string str, char sp)
		{
			var list = new List<T>();
			if (!string.IsNullOrEmpty(str))
			{
				// Only sp splits, so with sp ';' the text "1,2;3" yields "1,2" as one item, which
				// fails to convert as int.
				var strArr = str.Split(new char[]{sp});
				foreach (var item in strArr)
				{
					if (!string.IsNullOrEmpty(item))
					{
						list.Add((T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
					}
				}
			}
			return list;
		}


        public static List<List<T>> StringToListList<T>(string str)
        {
            var list = new List<List<T>>();
            if (!string.IsNullOrEmpty(str))
            {
                var arr = new char[] { ',' };
                // Rows are split on ',' and empty rows are dropped. Inside a row, empty items are
                // kept as fillers, so "1|2,3||4" gives [[1, 2], [3, 0, 4]] and "1,,2" gives [[1],
                // [2]].
                var strArr = str.Split(arr);
                foreach (var item in strArr)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        var subList = new List<T>();
                        var subStrArr = item.Split('|');

                        foreach (var subItem in subStrArr)
                        {
                            if (!string.IsNullOrEmpty(subItem))
                            {
                                subList.Add((T)Convert.ChangeType(subItem, typeof(T), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // For List<List<string>> the filler is the text "0", not an empty
                                // string; for bool, which does not take "0", it is false.
                                subList.Add((T)Convert.ChangeType(typeof(T) == typeof(bool) ? "false" : "0", typeof(T)));
                            }
                        }
                        list.Add(subList);
                    }
                }
            }
            return list;
        }

        public static Dictionary<K, V> StringToDictionary<K, V>(string str)
            where K : struct
            where V : struct
        {
            var dic = new Dictionary<K, V>();
            var listlist = StringToListList<string>(str);
            for (int i = 0, iMax = listlist.Count; i < iMax; i++)
            {
                var list = listlist[i];
                // Rows with one item are skipped, items after the second are ignored, and a
                // repeated key keeps the last value. "1|10,2|" gives {1: 10, 2: 0}, because the
                // empty value becomes the 0 filler from StringToListList.
                if (list.Count < 2) { continue; }
                var key = StringToValue<K>(list[0]);
                var value = StringToValue<V>(list[1]);
                dic[key] = value;
            }

            return dic;
        }

        public static Dictionary<K, List<V>> StringToListDictionary<K, V>(string str)
            where K : struct
            where V : struct
        {
            var dic = new Dictionary<K, List<V>>();
            var listlist = StringToListList<string>(str);
            for (int i = 0, iMax = listlist.Count; i < iMax; i++)
            {
                var list = listlist[i];
                if (list.Count < 2) { continue; }
                var key = StringToValue<K>(list[0]);
                var valueList = new List<V>();
                // Every item after the key becomes a value, so "1|2|3,4|5" gives {1: [2, 3], 4:
                // [5]}.
                for (int j = 1, jMax = list.Count; j < jMax; j++)
                {
                    valueList.Add(StringToValue<V>(list[j]));
                }
                dic[key] = valueList;
            }

            return dic;
        }
    }
}
