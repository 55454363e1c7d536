// Stand-in for MiniJSON (MiniJSON.Json): JSON text to Dictionary<string, object>, List<object>, string,
// long, double, bool or null and back. Newtonsoft.Json reads and writes the text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>JSON を読む (読めない時は null)</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					if (!Next(reader)) return null;
					var value = Read(reader);
					// Any token after the first value makes the whole result null here. MiniJSON's
					// own parser returns the first value and ignores what follows it.
					return Next(reader) ? null : value;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>辞書・リスト・文字列・数値・bool・null を JSON にする (その他の値は文字列にする)</summary>
		public static string Serialize(object obj)
		{
			var text = new StringWriter(CultureInfo.InvariantCulture);
			using (var writer = new JsonTextWriter(text)) Write(writer, obj);
			return text.ToString();
		}

		/// <summary>コメントを飛ばして次のトークンへ</summary>
		static bool Next(JsonReader reader)
		{
			while (reader.Read()) if (reader.TokenType != JsonToken.Comment) return true;
			return false;
		}

		static object Read(JsonReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					var dict = new Dictionary<string, object>();
					while (Next(reader) && reader.TokenType == JsonToken.PropertyName)
					{
						var key = (string)reader.Value;
						if (!Next(reader)) throw new JsonReaderException("unexpected end after " + key);
						dict[key] = Read(reader);
					}
					return dict;
				case JsonToken.StartArray:
					var list = new List<object>();
					while (Next(reader) && reader.TokenType != JsonToken.EndArray) list.Add(Read(reader));
					return list;
				case JsonToken.Integer:
					// An integer beyond long's range becomes a double here. An exponent without a
					// point arrives as Float, so it also becomes a double. MiniJSON reads every
					// number without '.' with long.TryParse, which gives 0 in both cases.
					return reader.Value is BigInteger big ? (object)(double)big : Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.Float:
					return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.String:
				case JsonToken.Boolean:
					return reader.Value;
				case JsonToken.Null:
				case JsonToken.Undefined:
					return null;
				default:
					throw new JsonReaderException("unexpected " + reader.TokenType);
			}
		}

		static void Write(JsonWriter writer, object value)
		{
			if (value == null) { writer.WriteNull(); return; }
			if (value is string || value is bool || value is char) { writer.WriteValue(value); return; }
			if (value is IDictionary dict)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				return;
			}
			if (value is IList list)
			{
				writer.WriteStartArray();
				foreach (var item in list) Write(writer, item);
				writer.WriteEndArray();
				return;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
					writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					return;
				case TypeCode.UInt64:
					writer.WriteValue((ulong)value);
					return;
				case TypeCode.Single:
					writer.WriteValue(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
					return;
				case TypeCode.Double: case TypeCode.Decimal:
					writer.WriteValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
					return;
			}
			writer.WriteValue(value.ToString());
		}
	}
}
