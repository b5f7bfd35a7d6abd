/*
 * Turns IJsonSerializable objects into text and back.
 */
namespace CalviTor.Patch.Core.Serializing
{
    public interface ISerializer
    {
        string Serialize<TObject>(TObject obj) where TObject : IJsonSerializable;

        TObject Deserialize<TObject>(string data) where TObject : IJsonSerializable;

        /// <summary>
        /// Reads data onto the obj that is passed in rather than building a new instance, and then
        /// returns a TObject.
        /// </summary>
        TObject DeserializeOn<TObject>(TObject obj, string data) where TObject : IJsonSerializable;
    }
}
