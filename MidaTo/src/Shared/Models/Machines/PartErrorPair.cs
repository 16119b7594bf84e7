/*
 * Pairs a machine part with an error type, serialized as ProblemWith and ErrorType, and matches
 * pairs by the two Ids.
 */
namespace MidaTo.Shared.Models.Machines
{
    using Newtonsoft.Json;
    using System;

    public class PartErrorPair : BindableBase, IEquatable<PartErrorPair>
    {
        [JsonProperty("ProblemWith")]
        public MachinePart Part { get; set; }

        [JsonProperty("ErrorType")]
        public MachinePartErrorType Error { get; set; }


        public bool Equals(PartErrorPair other)
        {
            if (other == null)
                return false;
            // A null part or error counts as a null Id, so two pairs that both lack a part match
            // on that side.
            return Equals(Part?.Id, other.Part?.Id) && Equals(Error?.Id, other.Error?.Id);
        }
    }
}
