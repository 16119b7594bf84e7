/*
 * Serializes a safe job analysis into one JSON object and returns sb's text. The object holds
 * nested arrays for reasons, participants and subtasks, and each subtask carries its own hazard
 * array. Write appends to the inherited writer and sb in a fixed order. The analysis is not
 * null-checked, and Project, Reasons, Participants, Subtasks and each subtask's
 * ResponsibleParticipant and PotentialHazards are read without a check, so all must be set. Some
 * keys are left out rather than nulled: a participant's Id when it is negative, SerialNumber for
 * new subtasks, and the PotentialHazard pair when a subtask has no hazards.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;
using System;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class SJAWriter : EntityWriterBase
    {
        private SJAnalysis item;

        public SJAWriter(ref SJAnalysis item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "ProjectId");
            // Project is required; only SubProject may be absent.
            writer.WriteValue(ref sb, item.Project.Id);

            writer.WritePropertyName(ref sb, "SubProjectId");
            if (item.SubProject != null) writer.WriteValue(ref sb, item.SubProject.Id);
            else writer.WriteNull(ref sb);

            writer.WritePropertyName(ref sb, "Title");
            writer.WriteValue(ref sb, item.Title);

            writer.WritePropertyName(ref sb, "Description");
            writer.WriteValue(ref sb, item.Description);

            writer.WritePropertyName(ref sb, "ResponsibleForActivity");
            writer.WriteValue(ref sb, item.ResponsibleForActivity);


            writer.WritePropertyName(ref sb, "Reasons");
            // Each reason is written as an object holding only its Id and Name, in list order; an
            // empty list gives [].
            writer.StartArray(ref sb);
            for (var i = 0; i < item.Reasons.Count; i++)
            {
                var reason = item.Reasons[i];

                writer.StartObject(ref sb);

                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, reason.Id);

                writer.WritePropertyName(ref sb, "Name");
                writer.WriteValue(ref sb, reason.Name);

                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "OtherReasonDescription");
            // Whitespace-only text such as "   " is sent as null, not as the spaces.
            if (String.IsNullOrWhiteSpace(item.OtherReasonDescription)) writer.WriteNull(ref sb);
            else writer.WriteValue(ref sb, item.OtherReasonDescription);


            writer.WritePropertyName(ref sb, "Participants");
            writer.StartArray(ref sb);
            for (var i = 0; i < item.Participants.Count; i++)
            {
                writer.StartObject(ref sb);
                // The cast requires every entry to be an SJAParticipant, otherwise it throws
                // InvalidCastException.
                var participant = (SJAParticipant)item.Participants[i];

                // A negative Id leaves the Id key out for that participant, so that object has no
                // Id at all.
                if (participant.Id >= 0)
                {
                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, participant.Id);
                }

                writer.WritePropertyName(ref sb, "Name");
                // The name comes from UntetheredName, and the user reference from the User's
                // AlternativeId rather than its Id.
                writer.WriteValue(ref sb, participant.UntetheredName);

                writer.WritePropertyName(ref sb, "Company");
                writer.WriteValue(ref sb, participant.CompanyName);

                writer.WritePropertyName(ref sb, "UserId");
                if (participant.User != null) writer.WriteValue(ref sb, participant.User.AlternativeId);
                else writer.WriteNull(ref sb);

                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);

            writer.WritePropertyName(ref sb, "Subtasks");
            writer.StartArray(ref sb);
            for (var i = 0; i < item.Subtasks.Count; i++)
            {
                Subtask subtask = (Subtask)item.Subtasks[i];
                writer.StartObject(ref sb);

                // New subtasks leave the SerialNumber key out.
                if (!subtask.IsNew)
                {
                    writer.WritePropertyName(ref sb, "SerialNumber");
                    writer.WriteValue(ref sb, subtask.SerialNumber);
                }

                writer.WritePropertyName(ref sb, "Title");
                writer.WriteValue(ref sb, subtask.Title);

                writer.WritePropertyName(ref sb, "Description");
                writer.WriteValue(ref sb, subtask.Description);

                
                writer.WritePropertyName(ref sb, "Hazards");
                writer.StartArray(ref sb);
                // Hazards are sent by Id only; their descriptions are not part of this array.
                for (var j = 0; j < subtask.PotentialHazards.Count; j++)
                {
                    SJAHazard sJAHazard = subtask.PotentialHazards[j];

                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, sJAHazard.Id);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "OtherHazardDescription");
                if (String.IsNullOrWhiteSpace(subtask.OtherHazardDescription)) writer.WriteNull(ref sb);
                else writer.WriteValue(ref sb, subtask.OtherHazardDescription);


                // Besides the array, the first hazard is repeated as flat fields: with hazards
                // whose Ids are 4 and 9, PotentialHazardId is 4.
                if (subtask.PotentialHazards != null && subtask.PotentialHazards.Count > 0)
                {
                    writer.WritePropertyName(ref sb, "PotentialHazardId");
                    writer.WriteValue(ref sb, subtask.PotentialHazards[0].Id);

                    writer.WritePropertyName(ref sb, "PotentialHazardDescription");
                    var desc = subtask.PotentialHazards[0].Description;
                    // Unlike OtherHazardDescription, this check uses IsNullOrEmpty, so a
                    // whitespace-only description is written as is.
                    if (String.IsNullOrEmpty(desc)) writer.WriteNull(ref sb);
                    else writer.WriteValue(ref sb, desc);
                }


                writer.WritePropertyName(ref sb, "UnderControl");
                // The UnderControl key carries the subtask's Severity value.
                writer.WriteValue(ref sb, subtask.Severity);

                writer.WritePropertyName(ref sb, "ResponsibleParticipantId");
                // Both the Id and the Index of the responsible participant are written, so
                // ResponsibleParticipant must not be null.
                writer.WriteValue(ref sb, subtask.ResponsibleParticipant.Id);

                writer.WritePropertyName(ref sb, "ResponsibleParticipantIndex");
                writer.WriteValue(ref sb, subtask.ResponsibleParticipant.Index);

                writer.WritePropertyName(ref sb, "PreventiveMeasures");
                // Empty text becomes null, but whitespace passes through.
                if (String.IsNullOrEmpty(subtask.PreventiveMeasures)) writer.WriteNull(ref sb);
                else writer.WriteValue(ref sb, subtask.PreventiveMeasures);

                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
