/*
 * Implements ISerializer with JsonUtility for IJsonSerializable types: Serialize writes JSON,
 * Deserialize fills a new instance, and DeserializeOn fills an instance the caller supplies and
 * returns it.
 */
namespace CalviTor.Patch.Utilities.Serializing
{
    using CalviTor.Patch.Core.Serializing;
    using System;

    public class JsonSerializer : ISerializer
    {
        public string Serialize<TObject>(TObject obj)
            where TObject : IJsonSerializable
        {
            return JsonUtility.ToJson(obj);
        }

        public TObject Deserialize<TObject>(string data) where TObject : IJsonSerializable
        {
            // For a class, Activator.CreateInstance needs a public parameterless constructor and
            // throws MissingMethodException without one.
            TObject obj = Activator.CreateInstance<TObject>();
            JsonUtility.Parse(obj, data);
            return obj;
        }

        public TObject DeserializeOn<TObject>(TObject obj, string data)
            where TObject : IJsonSerializable
        {
            JsonUtility.Parse(obj, data);
            return obj;
        }
    }
}
