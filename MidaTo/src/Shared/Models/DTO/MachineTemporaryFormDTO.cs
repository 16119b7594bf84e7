/*
 * Builds a machine temporary form registration from a Form passed by ref. It copies the id,
 * category and machine details, then stores the form as Json written by FormWriter. The caller's
 * Form is changed too: its Id becomes 0, FilledOutDate becomes now, and its machine id and
 * signature fields are filled in before the write.
 */
using System;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.DTO
{
    public class MachineTemporaryFormDTO : FormRegistrationItemDTO
    {
        public MachineTemporaryFormDTO() : base()
        {
            this.typeDescriptor = RegistrationItemTypeDescriptor.MachineTemporaryForm;
        }

        public MachineTemporaryFormDTO(ref Form item) : this()
        {
            if (item.Id != 0)
                Id = item.Id;
            // The Form's Id is kept here when non-zero and then cleared on the Form before it is
            // written. An input Id of 0 leaves this DTO's Id at its default.
            item.Id = 0;

            FormDefinitionCategoryId = item.FormDefinitionCategoryId;

            if (item.Machine != null)
            {
                this.ModuleInstanceId = item.ModuleInstanceId = item.Machine.Id;
                this.ModuleInstanceName = item.Machine.Name;
                this.InstanceNumber = item.Machine.InternalNumber;
            }

            item.FilledOutDate = DateTime.Now;

            Subject = item.Subject;
            if (item.IsSigned)
            {
                // IsSigned requires Signature to be set, and its values must be copied before
                // FormWriter runs.
                item.SignatureEmail = item.Signature.Email;
                item.SignatureName = item.Signature.Name;
            }

            FormWriter f = new FormWriter(ref item);
            System.Text.StringBuilder json = null;
            Json = f.Write(ref json);
            f.Dispose();
        }
    }
}
