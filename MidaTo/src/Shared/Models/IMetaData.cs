/*
 * Metadata contract with web and local URLs, a settable status and a read-only type.
 */
namespace MidaTo.Shared.Models
{
    public interface IMetaData
    {
        string Url { get; set; }
        string LocalUrl { get; set; }

        MetaDataStatus MetaStatus { get; set; }
        MetaDataType MetaType { get; }
    }
}
