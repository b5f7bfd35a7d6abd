/*
 * Marks a type that JsonSerializer may write to and read from JSON.
 */
namespace CalviTor.Patch.Core.Serializing
{
    public interface IJsonSerializable
    {
    }
}
