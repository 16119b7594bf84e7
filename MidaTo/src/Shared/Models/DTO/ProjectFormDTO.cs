/*
 * Turns a project Form, passed by ref, into a project form registration. It copies the category
 * and the project and subproject ids and names, puts placeholder serial values, and stores the
 * form as Json written by FormWriter. The caller's Form is also changed: Id becomes 0,
 * FilledOutDate becomes now, and the project, subproject and signature fields are filled in before
 * the write.
 */
using System;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.Models.DTO
{
    public class ProjectFormDTO : FormRegistrationItemDTO
    {
        public ProjectFormDTO() : base()
        {
            this.typeDescriptor = RegistrationItemTypeDescriptor.ProjectForm;
        }

        public ProjectFormDTO(ref Form item) : this()
        {
            if (item.Id != 0)
                Id = item.Id;
            // The non-zero Id is kept on the DTO, while the Form itself is serialized with Id 0.
            item.Id = 0;

            FormDefinitionCategoryId = item.FormDefinitionCategoryId;

            if (item.Project != null)
            {
                this.ModuleInstanceId = item.ModuleInstanceId = item.Project.Id;
                this.InstanceName = item.Project.Name;
                this.InstanceNumber = item.Project.Number; 
            }

            if (item.SubProject != null)
            {
                this.ModuleSubInstanceId = item.SubProject.Id;
                item.ModuleSubInstanceId = item.SubProject.Id;
                this.SubInstanceName = item.SubProject.Name;
            }
            else
            {
                // With no subproject, both this DTO and the Form get -1 as the subproject id
                // instead of keeping an earlier value.
                this.ModuleSubInstanceId = -1;
                item.ModuleSubInstanceId = -1;
            }

            // Serial data gets fixed placeholders: the text N/A and the number -1.
            MainSerialNumberFormatted = "N/A";
            SerialNumber = -1;

            item.FilledOutDate = DateTime.Now;

            Subject = item.Subject;
            if (item.IsSigned)
            {
                item.SignatureEmail = item.Signature.Email;
                item.SignatureName = item.Signature.Name;
            }

            // FormWriter runs last so it sees the Form with every field set above, and it is
            // disposed right after the single write.
            FormWriter f = new FormWriter(ref item);
            System.Text.StringBuilder json = null;
            Json = f.Write(ref json);
            f.Dispose();
        }
    }
}
