/*
 * Exposes a settable IDCCapable, so a folder-browsing model can be handed to its holder.
 */
namespace MidaTo.Shared.ViewModels
{
    public interface IDCNavigatable
    {
        IDCCapable DCCapable { get; set; }
    }
}
