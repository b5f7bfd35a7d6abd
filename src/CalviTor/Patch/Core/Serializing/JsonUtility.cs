/*
 * JSON for JsonSerializer: ToJson writes an object, Parse fills the given object from the JSON.
 */
namespace CalviTor.Patch.Core.Serializing
{
    using Newtonsoft.Json;

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static void Parse(object obj, string data)
        {
            JsonConvert.PopulateObject(data, obj);
        }
    }
}
