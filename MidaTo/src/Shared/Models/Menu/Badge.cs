/*
 * Pairs an id with a count.
 */
namespace MidaTo.Shared.Models.Menu
{
    public class Badge
    {
        public int Id { get; set; }
        public int Count { get; set; }
    }
}
