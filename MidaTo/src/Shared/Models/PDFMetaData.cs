/*
 * Metadata for a PDF attachment, marked by its MetaType.
 */
using System;

namespace MidaTo.Shared.Models
{
    public class PDFMetaData : MetaDataBase, IEquatable<PDFMetaData>, IEquatable<IMetaData>
    {
        public override MetaDataType MetaType => MetaDataType.PDF;

        #region IEquatable

        public bool Equals(PDFMetaData other)
        {
            return true;
        }

        #endregion IEquatable

        #region IEquatable<IMetaData>

        public bool Equals(IMetaData other)
        {
            return true;
        }

        #endregion IEquatable<IMetaData>
    }
}
