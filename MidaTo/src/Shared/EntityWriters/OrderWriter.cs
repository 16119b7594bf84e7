/*
 * Serializes an order into one object through the inherited writer, emitting properties in a fixed
 * order. It writes scalar fields, recipient and permission ids, an optional customer id and
 * position, and an ExternalReference property that is present only when it is set. The result is
 * the string form of sb after the object is closed.
 */
using System;
using System.Text;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    public class OrderWriter : EntityWriterBase
    {
        private Models.Orders.Order item;


        public OrderWriter(ref Models.Orders.Order item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            if (item == null)
            {
                throw new NullReferenceException();
            }

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "Number");
            writer.WriteValue(ref sb, item.Number);

            writer.WritePropertyName(ref sb, "Name");
            writer.WriteValue(ref sb, item.Name);
            
            writer.WritePropertyName(ref sb, "OrderType");
            // OrderType, Recipients and Permissions are read without null checks, so all three
            // must be set or a NullReferenceException escapes partway through the write.
            writer.WriteValue(ref sb, item.OrderType.Id);

            writer.WritePropertyName(ref sb, "Recipients");
            writer.StartArray(ref sb);
            for (int i = 0; i < item.Recipients.Count; i++)
            {
                // Recipients are identified by AlternativeId, not Id; Permissions below use the
                // same key.
                writer.WriteValue(ref sb, item.Recipients[i].AlternativeId);
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "SmsToRecipients");
            writer.WriteValue(ref sb, item.SmsToRecipients);

            writer.WritePropertyName(ref sb, "CustomerId");
            if (item.Customer != null)
                writer.WriteValue(ref sb, item.Customer.Id);
            else
                writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "ContactPerson");
            // Null and empty strings both become null here, so the receiver never sees an empty
            // ContactPerson; PositionDetails and Comments follow the same rule.
            if (string.IsNullOrEmpty(item.ContactPerson))
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.ContactPerson);

            writer.WritePropertyName(ref sb, "EmailToCustomer");
            writer.WriteValue(ref sb, item.EmailToCustomer);

            writer.WritePropertyName(ref sb, "SmsToCustomer");
            writer.WriteValue(ref sb, item.SmsToCustomer);

            writer.WritePropertyName(ref sb, "CompletedBefore");
            // Reading Value of an unset nullable throws InvalidOperationException, so
            // CompletedBefore must have a value.
            writer.WriteValue(ref sb, item.CompletedBefore.Value);

            writer.WritePropertyName(ref sb, "SmsReminder");
            // Builds the timestamp from its parts with zero padding and no time zone or fraction:
            // hour 7, minute 5 and second 0 become T07:05:00, and any milliseconds are dropped.
            writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.SmsReminder.Year, item.SmsReminder.Month, item.SmsReminder.Day, item.SmsReminder.Hour, item.SmsReminder.Minute, item.SmsReminder.Second));

            writer.WritePropertyName(ref sb, "LinkToDocuments");
            writer.WriteValue(ref sb, item.LinkToDocuments);

            writer.WritePropertyName(ref sb, "Permissions");
            writer.StartArray(ref sb);
            for (int i = 0; i < item.Permissions.Count; i++)
            {
                writer.WriteValue(ref sb, item.Permissions[i].AlternativeId);
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "Position");
            // A null position writes null; otherwise a nested object is written in which Lat and
            // Lon are renamed Latitude and Longitude.
            if (item.Position == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Latitude");
                writer.WriteValue(ref sb, item.Position.Lat);
                writer.WritePropertyName(ref sb, "Longitude");
                writer.WriteValue(ref sb, item.Position.Lon);
                writer.EndObject(ref sb);
            }

            writer.WritePropertyName(ref sb, "PositionDetails");
            if (string.IsNullOrEmpty(item.PositionDetails))
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.PositionDetails);

            writer.WritePropertyName(ref sb, "Comments");
            if (string.IsNullOrEmpty(item.Comments))
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Comments);

            // Unlike the other fields, a null, empty or whitespace ExternalReference leaves the
            // property out entirely rather than writing null.
            if (!string.IsNullOrWhiteSpace(item.ExternalReference))
            {
                writer.WritePropertyName(ref sb, "ExternalReference");
                writer.WriteValue(ref sb, item.ExternalReference);
            }

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
