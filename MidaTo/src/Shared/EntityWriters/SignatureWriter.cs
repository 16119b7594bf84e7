/*
 * Serializes a signature request object holding a picture type, a list of item ids, an optional
 * name and email, and a document version that is present only when positive.
 */
using System;
using System.Text;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class SignatureWriter : EntityWriterBase
    {
        private int pictureType;
        private int[] itemIds;
        private string name;
        private string email;
        private int documentVersion;


        /// <summary>
        /// The ref parameters are copied into fields, so later changes to the caller's int and
        /// string variables are not seen; the array is stored by reference, so changes to its
        /// elements are.
        /// </summary>
        public SignatureWriter(ref int pictureType, ref int[] itemIds, ref string name, ref string email, ref int documentVersion)
        {
            this.pictureType = pictureType;
            this.itemIds = itemIds;
            this.name = name;
            this.email = email;
            this.documentVersion = documentVersion;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, pictureType);

            writer.WritePropertyName(ref sb, "Ids");
            writer.StartArray(ref sb);
            // A null itemIds array still produces an empty Ids array.
            if (itemIds != null)
            {
                for (int i = 0; i < itemIds.Length; i++)
                {
                    writer.WriteValue(ref sb, itemIds[i]);
                }
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "Name");
            // Null, empty or whitespace-only values become null; Email follows the same rule.
            if (string.IsNullOrWhiteSpace(name))
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, name);

            writer.WritePropertyName(ref sb, "Email");
            if (string.IsNullOrWhiteSpace(email))
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, email);

            // A version of zero or below leaves the property out rather than sending it.
            if (documentVersion > 0)
            {
                writer.WritePropertyName(ref sb, "DocumentVersion");
                writer.WriteValue(ref sb, documentVersion);
            }

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
