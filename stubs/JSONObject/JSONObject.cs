// Stand-in for the JSON object library used for the save game: parsing and writing are handed to
// Newtonsoft.Json; numbers are written and read in the invariant culture.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Libs
{
	public class JSONObject
	{
		/// <summary>
		/// The text of a string value; null for any other value.
		/// </summary>
		public string str;

		private readonly JToken _token;

		public JSONObject()
		{
			_token = new JObject();
		}

		/// <summary>
		/// Text that is not a JSON object (such as the empty string of a first run, or a corrupt save)
		/// gives an empty object.
		/// </summary>
		public JSONObject(string json)
		{
			try
			{
				var reader = new JsonTextReader(new StringReader(json));
				reader.DateParseHandling = DateParseHandling.None;
				_token = JToken.ReadFrom(reader);
				if (reader.Read())
					_token = null;
			}
			catch (JsonException)
			{
			}
			if (!(_token is JObject))
				_token = new JObject();
		}

		private JSONObject(JToken token)
		{
			_token = token;
			if (token.Type == JTokenType.String)
				str = (string)token;
		}

		public void AddField(string name, int value)
		{
			_token[name] = value;
		}

		public void AddField(string name, float value)
		{
			_token[name] = value;
		}

		public void AddField(string name, string value)
		{
			_token[name] = value;
		}

		public void AddField(string name, JSONObject obj)
		{
			_token[name] = obj._token;
		}

		/// <summary>
		/// Null when the field is absent.
		/// </summary>
		public JSONObject GetField(string name)
		{
			var field = _token[name];
			return field == null ? null : new JSONObject(field);
		}

		/// <summary>
		/// 0 when the field is absent; a fraction is cut off (12.9 gives 12).
		/// </summary>
		public int GetFieldi(string name)
		{
			var field = _token[name];
			return field == null ? 0 : (int)(double)field;
		}

		public float GetFieldf(string name)
		{
			var field = _token[name];
			return field == null ? 0 : (float)field;
		}

		public override string ToString()
		{
			return _token.ToString(Formatting.None);
		}
	}
}
