/*
 * Extends the shared ValidationResult with a MapPointId Guid, and its constructor calls the
 * inherited Reset so each new instance starts from the state Reset sets.
 */
using System;

namespace MidaTo.Shared.Models.Results.Triplog
{
    public class TriplogValidationResult : Models.ValidationResult
    {
        public Guid MapPointId { get; set; }
        
        public TriplogValidationResult()
        {
            Reset();
        }
    }
}
