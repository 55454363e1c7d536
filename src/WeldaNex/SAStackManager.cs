/*
 * A static name-to-object store that keeps each value until it is overwritten. The generic
 * overloads use the type's full name as the key, so a value stored with set<Base>(x) is not found
 * by get<Derived>().
 */
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// 画面をまたいで値を受け渡すスタック (キー、または型で出し入れする)
	/// </summary>
	public static class SAStackManager
	{
		private static Dictionary<string, object> _stack = new Dictionary<string, object>();

		public static void set(string key, object value)
		{
			_stack[key] = value;
		}

		public static object get(string key)
		{
			object value;
			return _stack.TryGetValue(key, out value) ? value : null;
		}

		public static void set<T>(T value)
		{
			set(typeof(T).FullName, value);
		}

		public static T get<T>()
		{
			object value = get(typeof(T).FullName);
			// A missing key, a stored null or a value of another type all give default(T).
			return value is T ? (T)value : default(T);
		}

		public static T get<T>(string key)
		{
			object value = get(key);
			return value is T ? (T)value : default(T);
		}
	}
}
