using System.Collections.Generic;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Results
{
    /// <summary>
    /// Combines several results. Its status is taken from ModelResult when that is set, and from
    /// Results otherwise.
    /// </summary>
    public class AggregateResult : BaseResult
    {

        public BaseResult ModelResult { get; set; }

        public List<BaseResult> Results { get; set; }

        public AggregateResult() : base()
        {
            Results = new List<BaseResult>();
        }

        /// <summary>
        /// With no ModelResult, returns the first status in Results that is not OK, or OK if all
        /// are OK or the list is empty. The setter writes to the base value, which the getter never
        /// reads.
        /// </summary>
        public override System.Net.HttpStatusCode StatusCode
        {
            get
            {
                System.Net.HttpStatusCode temp = System.Net.HttpStatusCode.OK;

                if (ModelResult == null)
                {
                    // Throws if Results has been set to null.
                    for(int i = 0; i < Results.Count; i++)
                    {
                        if(Results[i].StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            temp = Results[i].StatusCode;
                            break;
                        }
                    }
                }
                else
                {
                    temp = ModelResult.StatusCode;
                }
                return temp;
            }
            set
            {
                base.StatusCode = value;
            }
        }

        public List<Artifact> Artifacts { get; set; }
    }

    public class Artifact
    {
        public int OnlineId { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// -1 means no definition.
        /// </summary>
        public int DefinitionId = -1;
    }

    /// <summary>
    /// returns images info for displaying on project form view
    /// </summary>
    public class ArtifactImage : Artifact
    {
        public List<ImageDTO> ImageDTOs { get; set; }
    }

    /// <summary>
    /// returns sig info for displaying on project form view
    /// </summary>
    public class ArtifactSing : Artifact
    {
        public List<SignatureDTO> SignatureDTOs { get; set; }
    }

    /// <summary>
    /// returns email to employee\project manager sent⁄not sent info for later sending
    /// </summary>
    public class ArtifactEmail : Artifact
    {
        /// <summary>
        /// Kept apart from OnlineId; this is the local record id.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Email to the user with project manager as the to field
        /// </summary>
        public bool EmailToProjectManager { get; set; }
        /// <summary>
        /// Email sent to employee with the personal email of the logged in user as the to field
        /// </summary>
        public bool EmailToEmployer { get; set; }
    }
}
