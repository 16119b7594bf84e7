/*
 * Result of saving a machine report, holding a server Id that also serves as a validation code,
 * plus a message.
 */
using System;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class SaveMachineReportResult : BaseResult
    {
        public int Id { get; set; }

        /// <summary>
        /// Maps Id to MachineValidationErrorCode when Id is a defined value and falls back to None
        /// for any other number.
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
        
        public string Message { get; set; }
    }
}
