/*
 * Carries the file name of one competence document.
 */
namespace MidaTo.Shared.Models.CompetenceOverview
{
    public class CompetenceDocument
    {
        public string S3FileName { get; set; }
    }
}
