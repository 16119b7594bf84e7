/*
 * Token kinds for entity writing: object and array bounds, property names and values, or None.
 */
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    internal enum TokenType
    {
        None,
        StartObject,
        StartArray,
        EndObject,
        EndArray,
        PropertyName,
        Value,
    }
}
