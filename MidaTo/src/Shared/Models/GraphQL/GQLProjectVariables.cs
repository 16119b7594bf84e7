/*
 * Wraps a single integer project ID.
 */
namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLProjectVariables
    {
        public int ID { get; set; }
    }
}
