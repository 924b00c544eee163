// Stand-in for MiniJSON, not the real library: Deserialize gives Dictionary<string, object>,
// List<object>, string, long, double, bool or null, and Serialize writes them back. Both hand on to
// Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Null where the text is not JSON.</summary>
		public static object Deserialize (string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				return Plain (JToken.Parse (json));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		private static object Plain (JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				var dictionary = new Dictionary<string, object> ();
				foreach (JProperty property in ((JObject)token).Properties ())
				{
					dictionary[property.Name] = Plain (property.Value);
				}
				return dictionary;
			case JTokenType.Array:
				return token.Select (Plain).ToList ();
			case JTokenType.Integer:
				return token.Value<long> ();
			case JTokenType.Float:
				return token.Value<double> ();
			case JTokenType.Boolean:
				return token.Value<bool> ();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return token.ToString ();
			}
		}

		public static string Serialize (object obj)
		{
			return JsonConvert.SerializeObject (obj);
		}
	}
}
