/*
 * Describes one competence document as a BaseResult: its Guid Id, link, type, optional creation
 * time and the Guid of its registration.
 */
using System;

namespace MidaTo.Shared.Models.Results.CompetenceOverview
{
    public class CompetenceDocumentResult : BaseResult
    {
        public Guid Id { get; set; }

        public string Link { get; set; }

        public string Type { get; set; }

        public DateTime? Created { get; set; }

        public Guid RegistrationId { get; set; }

    }
}
