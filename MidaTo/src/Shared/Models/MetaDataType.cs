/*
 * Metadata kinds Image 0 (the default), PDF 1, Unknown 2.
 */
namespace MidaTo.Shared.Models
{
    public enum MetaDataType
    {
        Image = 0,
        PDF = 1,
        Unknown = 2
    }
}
