/*
 * Stand-in for the JsonFx plug-in: JsonReader.Deserialize reads JSON onto public fields and
 * properties by name (enums by name or number), handing on to System.Text.Json.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Converters = { new JsonStringEnumConverter() }
		};

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			return JsonSerializer.Deserialize(value, type, options);
		}
	}
}
