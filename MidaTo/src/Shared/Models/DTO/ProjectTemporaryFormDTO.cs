/*
 * Turns a project temporary Form, passed by ref, into a registration DTO. It copies the project
 * and subproject ids, names and number, and stores the form as Json written by FormWriter. The
 * constructor also edits the caller's Form, setting its Id to 0, its FilledOutDate to now, and its
 * project, subproject and signature fields.
 */
using System;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.DTO
{
    public class ProjectTemporaryFormDTO : FormRegistrationItemDTO
    {
        public ProjectTemporaryFormDTO() : base()
        {
            typeDescriptor = RegistrationItemTypeDescriptor.ProjectTemporaryForm;
        }

        public ProjectTemporaryFormDTO(ref Form item) : this()
        {
            if (item.Id != 0)
                Id = item.Id;
            // The Form's Id is kept on this DTO when non-zero, then cleared to 0 on the Form
            // before it is serialized.
            item.Id = 0;

            if (item.Project != null)
            {
                this.ModuleInstanceId = item.ModuleInstanceId = item.Project.Id;
                this.ModuleInstanceName = item.Project.Name;
                this.InstanceNumber = item.Project.Number;
            }

            if (item.SubProject != null)
            {
                this.ModuleSubInstanceId = item.SubProject.Id;
                item.ModuleSubInstanceId = item.SubProject.Id;
                this.ModuleSubInstanceName = item.SubProject.Name;
            }
            else
            {
                // -1 marks no subproject on both the DTO and the Form.
                this.ModuleSubInstanceId = -1;
                item.ModuleSubInstanceId = -1;
            }

            item.FilledOutDate = DateTime.Now;

            Subject = item.Subject;
            if (item.IsSigned)
            {
                item.SignatureEmail = item.Signature.Email;
                item.SignatureName = item.Signature.Name;
            }

            // Writing comes after every field edit above, so the Json reflects the updated Form.
            FormWriter f = new FormWriter(ref item);
            System.Text.StringBuilder json = null;
            Json = f.Write(ref json);
            f.Dispose();
        }
    }
}
