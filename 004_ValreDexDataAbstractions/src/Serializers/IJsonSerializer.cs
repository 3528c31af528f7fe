/*
 * Converts objects to JSON text and back, typed by the generic parameter.
 */
namespace ValreDex.Data.Abstractions.Serializers
{
    public interface IJsonSerializer
    {
        T Deserialize<T>(string item);
        string Serialize(object item);
    }
}
