/*
 * Returns SJA participants; the constructor gives Items an empty list so it is non-null by
 * default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class ParticipantsResult : BaseResult
    {
        public ParticipantsResult()
        {
            Items = new List<SJAParticipant>();
        }

        public List<SJAParticipant> Items { get; set; }

    }
}
