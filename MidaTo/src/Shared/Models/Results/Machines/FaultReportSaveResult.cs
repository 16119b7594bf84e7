/*
 * Result of saving a fault report: the server Id, a message and the saved reports. Id is also read
 * as a machine validation code.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines.FaultReports;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class FaultReportSaveResult : BaseResult
    {
        public int Id { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Newtonsoft maps the JSON key "Result" onto this property, so the payload keeps that name
        /// while code uses Items.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Result")]
        public List<FaultReport> Items { get; set; }

        public FaultReportSaveResult()
        {
            Items = new List<FaultReport>();
        }
        
        /// <summary>
        /// Returns the MachineValidationErrorCode whose value equals Id, or None when Id matches no
        /// defined member.
        /// </summary>
        public Models.Machines.MachineValidationErrorCode InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(Models.Machines.MachineValidationErrorCode), Id))
                    return Models.Machines.MachineValidationErrorCode.None;
                return (Models.Machines.MachineValidationErrorCode)Id;
            }
        }
    }
}
