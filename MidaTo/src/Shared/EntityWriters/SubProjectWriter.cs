/*
 * Serializes a full sub-project into a JSON object: number, comment, invoice note, map position,
 * document link, project Id, Id and name. The map position, when present, is a nested object with
 * Latitude and Longitude. The class has no access modifier, so it is internal to its assembly.
 * Each string or reference property is checked only against null, so empty strings are sent as
 * empty strings rather than null.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SubProjects;
using System;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    class SubProjectWriter : EntityWriterBase
    {
        private FullSubProject item;

        /// <summary>
        /// Only the reference is kept, so property changes made before Write appear in the output.
        /// </summary>
        public SubProjectWriter(ref FullSubProject item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // Throws before any output when the sub-project is missing.
            if (this.item == null)
            {
                throw new NullReferenceException();
            }

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Number");
            // Number is written directly, with no null branch, unlike the text fields below.
            writer.WriteValue(ref sb, this.item.Number);
            writer.WritePropertyName(ref sb, "Comment");
            if (this.item.Comment == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.item.Comment);
            }

            writer.WritePropertyName(ref sb, "InvoiceCalculationNote");
            if (this.item.InvoiceCalculationNote == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.item.InvoiceCalculationNote);
            }


            writer.WritePropertyName(ref sb, "MapPosition");

            // A missing position becomes null; otherwise Lat and Lon are renamed to Latitude and
            // Longitude inside a nested object.
            if (this.item.MapPosition == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.StartObject(ref sb);

                writer.WritePropertyName(ref sb, "Latitude");
                writer.WriteValue(ref sb, this.item.MapPosition.Lat);
                writer.WritePropertyName(ref sb, "Longitude");
                writer.WriteValue(ref sb, this.item.MapPosition.Lon);

                writer.EndObject(ref sb);
            }

            writer.WritePropertyName(ref sb, "LinkToDocuments");
            if (this.item.LinkToDocuments == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.item.LinkToDocuments);
            }

            writer.WritePropertyName(ref sb, "ProjectId");
            // A missing project writes null for ProjectId.
            if (this.item.Project == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.item.Project.Id);
            }

            // Id comes late in this object, after ProjectId, because key order follows the order
            // of these calls.
            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, this.item.Id);

            writer.WritePropertyName(ref sb, "Name");
            if (this.item.Name == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, this.item.Name);
            }

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
