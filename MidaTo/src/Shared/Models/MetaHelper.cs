/*
 * Builds the concrete metadata object for a proxy and copies its Url and status across.
 */
namespace MidaTo.Shared.Models
{
    internal class MetaHelper
    {        
        public static IMetaData Create(ref MetaDataProxy proxy)
        {
            IMetaData md = null;

            // Only Image and PDF are mapped; any other MetaType returns null with nothing copied.
            switch (proxy.MetaType)
            {
                case MetaDataType.Image: { md = new ImageMetaData(); } break;
                case MetaDataType.PDF: { md = new PDFMetaData(); } break;
            }

            if (md != null)
            {
                md.Url = proxy.Url;
                md.MetaStatus = proxy.MetaStatus;
            }

            return md;
        }
    }
}
