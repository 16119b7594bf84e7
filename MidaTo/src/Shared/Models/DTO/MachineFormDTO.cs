/*
 * Turns a machine form into a registration item whose JSON comes from FormWriter, tagged as a
 * machine form. The constructor also changes the caller's form: it clears the form's Id and sets
 * the machine id, fill-out time and signer details before writing.
 */
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Machines;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace MidaTo.Shared.Models.DTO
{
	public class MachineFormDTO : FormRegistrationItemDTO
	{
		#region Constructor / Destructor

		public MachineFormDTO()
			: base()
		{
			this.typeDescriptor = RegistrationItemTypeDescriptor.MachineForm;
		}

		public MachineFormDTO(ref Form item)
			: this()
		{
			//
			// Important for knowing when to do inserts / updates
			// 
			if (item.Id != 0)
			{
				this.Id = item.Id;
			}

			// Runs after the Id is copied, so the DTO keeps the old id while the form passed to
			// the writer carries 0.
			item.Id = 0;


			this.FormDefinitionCategoryId = item.FormDefinitionCategoryId;
			// Without a machine, ModuleInstanceId and InstanceName keep their defaults.
			if (item.Machine != null)
			{
				this.ModuleInstanceId = item.ModuleInstanceId = item.Machine.Id;
				this.InstanceName = item.Machine.Name;
			}
			this.MainSerialNumberFormatted = "N/A";
			this.SerialNumber = -1;
			item.FilledOutDate = DateTime.Now;
			this.Subject = item.Subject;

			// A signed form must have a Signature, whose email and name are copied onto the form.
			if (item.IsSigned)
			{
				item.SignatureEmail = item.Signature.Email;
				item.SignatureName = item.Signature.Name;
			}

			var writer = new FormWriter(ref item);

			StringBuilder sb = null;
			var json = writer.Write(ref sb);

			this.Json = json;

			writer.Dispose();
		}

		#endregion
	}
}
