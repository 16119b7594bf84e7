/*
 * Pairs a machine Id with the favorite flag to apply to it, both given through the constructor.
 */
namespace MidaTo.Shared.Models.Machines
{
    public class MachineFavParam
    {
        public MachineFavParam(int id, bool isFavorite)
        {
            this.Id = id;
            this.IsFavorite = isFavorite;
        }

        public int Id { get; set; }

        public bool IsFavorite { get; set; }
    }
}
