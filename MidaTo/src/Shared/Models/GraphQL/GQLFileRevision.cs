/*
 * Holds one file revision as read from JSON. Clone copies all six stored properties, and
 * HumanReadableSize formats Length anew on each read.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLFileRevision : ICloneable
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        public string HumanReadableSize => FormatBytes(Length);

        public object Clone() => new GQLFileRevision
        {
            Id = Id,
            Created = Created,
            Filename = Filename,
            Link = Link,
            Type = Type,
            Length = Length
        };

        // https://stackoverflow.com/a/11124118
        private string FormatBytes(long bytes)
        {
            var suffix = new[] { "B", "KB", "MB", "GB", "TB" };
            var i = 0;
            double dblSByte = bytes;
            // Divides by 1024 while 1024 or more remains, keeping the last quotient as a double.
            // For example, 1,572,864 gives 1536, then 1.5, printed "1.5 MB". Only the final
            // division keeps a fraction, and up to two decimals print in the current culture.
            for (i = 0; i < suffix.Length && bytes >= 1024; i++, bytes /= 1024)
            {
                dblSByte = bytes / 1024.0;
            }

            return String.Format("{0:0.##} {1}", dblSByte, suffix[i]);
        }
    }
}
