/*
 * Serializes a full project into one object through the inherited writer, field by field in a
 * fixed order, closing with Id, Name, IsAbsence, ShowInRegistrations and IsActive. Absent
 * references and unset nullable numbers and dates become null. The three collections always
 * produce an array, which is empty when the collection is null or empty. Department and work
 * description ids pass through filters, and the project's users are emitted as the Permissions
 * array by AlternativeId. The result is the string form of sb after the object is closed.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.EntityWriters
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly, unlike the other
    /// writers here.
    /// </summary>
    class ProjectWriter : EntityWriterBase
    {
        private FullProject item;


        public ProjectWriter(ref FullProject item)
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

            writer.WritePropertyName(ref sb, "Number");
            writer.WriteValue(ref sb, item.Number);

            writer.WritePropertyName(ref sb, "Comment");
            // Only null maps to null in this method's string fields; an empty string is written as
            // an empty value, whereas OrderWriter treats empty as null.
            if (item.Comment == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Comment);

            writer.WritePropertyName(ref sb, "InvoiceCalculationNote");
            if (item.InvoiceCalculationNote == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.InvoiceCalculationNote);

            writer.WritePropertyName(ref sb, "MapPosition");
            // MapPosition becomes a nested object with Latitude and Longitude, or null when
            // absent.
            if (item.MapPosition == null)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Latitude");
                writer.WriteValue(ref sb, item.MapPosition.Lat);
                writer.WritePropertyName(ref sb, "Longitude");
                writer.WriteValue(ref sb, item.MapPosition.Lon);
                writer.EndObject(ref sb);
            }

            writer.WritePropertyName(ref sb, "ProjectPlace");
            if (item.ProjectPlace == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.ProjectPlace);

            writer.WritePropertyName(ref sb, "CustomerId");
            if (item.Customer == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Customer.Id);

            writer.WritePropertyName(ref sb, "Departments");
            writer.StartArray(ref sb);

            // Departments with an Id of zero or below are skipped, so ids 4, 0 and 7 write only 4
            // and 7; a null or empty list gives an empty array.
            if (item.Departments != null && item.Departments.Count > 0)
            {
                for (int i = 0; i < item.Departments.Count; i++)
                {
                    var dep = item.Departments[i];
                    // Each department entry must be non-null because its Id is read directly.
                    if (dep.Id > 0)
                        writer.WriteValue(ref sb, dep.Id);
                }
            }

            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "ProjectmanagerName");
            if (item.ProjectManagerName == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.ProjectManagerName);

            writer.WritePropertyName(ref sb, "ProjectmanagerEmail");
            if (item.ProjectManagerEmail == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.ProjectManagerEmail);

            writer.WritePropertyName(ref sb, "ProjectmanagerPhone");
            if (item.ProjectManagerPhone == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.ProjectManagerPhone);

            writer.WritePropertyName(ref sb, "EmployerName");
            if (item.EmployerName == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.EmployerName);

            writer.WritePropertyName(ref sb, "EmployerEmail");
            if (item.EmployerEmail == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.EmployerEmail);

            writer.WritePropertyName(ref sb, "EmployerPhone");
            if (item.EmployerPhone == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.EmployerPhone);

            writer.WritePropertyName(ref sb, "StartDate");
            if (!item.StartDate.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                var d = item.StartDate.Value;
                // Uses the zero-padded pattern with no zone or fractional seconds; EndDate below
                // repeats it.
                var str = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
                writer.WriteValue(ref sb, str);
            }

            writer.WritePropertyName(ref sb, "EndDate");
            if (!item.EndDate.HasValue)
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                var d = item.EndDate.Value;
                var str = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
                writer.WriteValue(ref sb, str);
            }

            writer.WritePropertyName(ref sb, "CalculatedHourConsumption");
            // Each of the four nullable numbers writes null when unset and its underlying value
            // otherwise.
            if (!item.CalculatedHourConsumption.HasValue)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.CalculatedHourConsumption.Value);

            writer.WritePropertyName(ref sb, "HourConsumption");
            if (!item.HourConsumption.HasValue)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.HourConsumption.Value);

            writer.WritePropertyName(ref sb, "HourlyRate");
            if (!item.HourlyRate.HasValue)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.HourlyRate.Value);

            writer.WritePropertyName(ref sb, "InternalCostPerHour");
            if (!item.InternalCostPerHour.HasValue)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.InternalCostPerHour.Value);

            writer.WritePropertyName(ref sb, "LinkToDocuments");
            if (item.LinkToDocuments == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.LinkToDocuments);

            writer.WritePropertyName(ref sb, "Finished");
            writer.WriteValue(ref sb, item.Finished);

            writer.WritePropertyName(ref sb, "Inactive");
            writer.WriteValue(ref sb, item.Inactive);

            // IsAbsence is written twice, here as Absence and again near the end as IsAbsence, so
            // both property names carry the same value.
            writer.WritePropertyName(ref sb, "Absence");
            writer.WriteValue(ref sb, item.IsAbsence);

            writer.WritePropertyName(ref sb, "SubProjectsAmount");
            writer.WriteValue(ref sb, item.SubProjectsAmount);

            writer.WritePropertyName(ref sb, "WorkDescriptions");
            // Null and empty both produce an empty array, so the property is never null.
            if (item.WorkDescriptions == null || item.WorkDescriptions.Count == 0)
            {
                writer.StartArray(ref sb);
                writer.EndArray(ref sb);
            }
            else
            {
                writer.StartArray(ref sb);

                for (int i = 0; i < item.WorkDescriptions.Count; i++)
                {
                    var wd = item.WorkDescriptions[i];

                    // Only int.MinValue is dropped; every other id, including zero and negatives,
                    // is written.
                    if (wd.Id != int.MinValue)
                    {
                        writer.WriteValue(ref sb, wd.Id);
                    }
                }

                writer.EndArray(ref sb);
            }

            writer.WritePropertyName(ref sb, "Permissions");
            // The project's Users fill the Permissions property, each identified by AlternativeId;
            // a null or empty Users list gives an empty array.
            if (item.Users == null || item.Users.Count == 0)
            {
                writer.StartArray(ref sb);
                writer.EndArray(ref sb);
            }
            else
            {
                writer.StartArray(ref sb);

                for (int i = 0; i < item.Users.Count; i++)
                {
                    var u = item.Users[i];
                    // Each user must be non-null because AlternativeId is read without a check.
                    writer.WriteValue(ref sb, u.AlternativeId);
                }

                writer.EndArray(ref sb);
            }

			// The base project fields come last; Name alone gets a null check, and the three
			// booleans are written as they are.
			writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "Name");
            if (item.Name == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Name);

            writer.WritePropertyName(ref sb, "IsAbsence");
            writer.WriteValue(ref sb, item.IsAbsence);

            writer.WritePropertyName(ref sb, "ShowInRegistrations");
            writer.WriteValue(ref sb, item.ShowInRegistrations);

            writer.WritePropertyName(ref sb, "IsActive");
            writer.WriteValue(ref sb, item.IsActive);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
