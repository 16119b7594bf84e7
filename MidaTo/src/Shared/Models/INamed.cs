/*
 * Item with int, long and string ids, a name and a selection flag; equatable and comparable.
 */
using System;
namespace MidaTo.Shared.Models
{
    public interface INamed : IEquatable<INamed>, IComparable<INamed>
    {
        int Id { get; set; }

        long LongId { get; set; }

        string AlternativeId { get; set; }

        string Name { get; set; }

        bool LogicAttributeIsSelected { get; set; }
    }
}
