/*
 * Wraps a deviation report as a registration item whose payload is the whole report serialized to
 * JSON, tagged as a deviation report.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
    public class DeviationReportDTO : RegistrationItemDTOBase
    {
        #region Constructor / Destructor

        /// <summary>
        /// Private, so outside code can only build one from a report.
        /// </summary>
        private DeviationReportDTO()
            : base()
        {
			this.typeDescriptor = RegistrationItemTypeDescriptor.DeviationReport;
        }

        public DeviationReportDTO(ref DeviationReport item)
            : this()
        {
            this.Json = JsonConvert.SerializeObject(item);
        }
        #endregion
    }
}
