// Stand-in for the Android platform (Xamarin.Android binding): org.json.JSONObject, over System.Text.Json.
using System;
using System.Text.Json.Nodes;
using Android.Runtime;

namespace Org.Json
{
    /// <summary>
    /// A JSON object.
    /// </summary>
    [Register("org/json/JSONObject", DoNotGenerateAcw = true)]
    public partial class JSONObject : Java.Lang.Object
    {
        readonly JsonObject node;

        /// <summary>An empty object.</summary>
        public JSONObject()
        {
            node = new JsonObject();
        }

        /// <summary>
        /// The object written in <paramref name="json"/>; text that is not a JSON object gives a <see cref="JSONException"/>.
        /// </summary>
        public JSONObject(string json)
        {
            try
            {
                node = JsonNode.Parse(json) as JsonObject;
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new JSONException(e.Message);
            }
            if (node == null)
            {
                throw new JSONException("Value " + json + " cannot be converted to JSONObject");
            }
        }

        /// <summary>The object as compact JSON text.</summary>
        public override string ToString()
        {
            return node.ToJsonString();
        }
    }

    /// <summary>
    /// <c>org.json.JSONException</c>.
    /// </summary>
    [Register("org/json/JSONException", DoNotGenerateAcw = true)]
    public partial class JSONException : Java.Lang.Exception
    {
        /// <summary>An exception with <paramref name="message"/>.</summary>
        public JSONException(string message) : base(message) { }
    }
}
