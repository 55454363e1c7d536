// Stand-in for LitJson (LitJson.JsonMapper): JSON text to an object of a class with public fields and
// properties (nested classes, arrays). Newtonsoft.Json reads the text.
using Newtonsoft.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
	}
}
