/*
 * Text serialization contract: object to string, and string back to a generic or runtime-given
 * type.
 */
using System;

namespace Vector.Xamarin
{
    public interface ITextSerializer
    {
        T DeserializeObject<T>(string inputText);
        string SerializeObject(object toSerialise);
        object DeserializeObject(Type type, string inputText);
    }
}
