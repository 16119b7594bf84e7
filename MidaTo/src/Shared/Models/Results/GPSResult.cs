/*
 * Result carrying a time interval whose setter is internal.
 */
using System;

namespace MidaTo.Shared.Models.Results
{
    public class GPSResult : BaseResult
    {
        public TimeSpan Interval { get; internal set; }
    }
}
