/*
 * Base for attachment metadata. It holds protected content, local path and url fields for
 * subclasses, and virtual properties they override.
 */
namespace MidaTo.Shared.Models
{

    public class MetaDataBase : BindableBase, IMetaData
    {

        public MetaDataBase()
        {
        }

        /// <summary>
        /// Starts as a one-byte array rather than null.
        /// </summary>
        protected byte[] content = new byte[1];
        protected string localUrl = "web";



        #region "member variables"
        protected string url;
        #endregion

        /// <summary>
        /// Auto-property not backed by url; subclasses that override it use the field.
        /// </summary>
        public virtual string Url
        {
            get;
            set;
        }

        public virtual string LocalUrl
        {
            get;
            set;
        }

        public virtual MetaDataStatus MetaStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Has no setter and no value here, so subclasses override it to give their type.
        /// </summary>
        public virtual MetaDataType MetaType { get; }
    }
}
