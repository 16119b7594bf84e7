/*
 * A form control for picking a project and an optional subproject. The Project and SubProject
 * setters keep the id fields in step with the objects, and clearing the project also clears the
 * subproject. InitData only reads the stored ids from metadata, so afterwards the ids may be set
 * while the objects are still null. Valid checks the Project object.
 */
using System;

using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class ProjectsListFormControl : FormControlBase
    {
        private int projectId;
        public int ProjectId { 
            get 
            { 
                return projectId; 
            } 
        }

        private int subProjectId;
        public int SubProjectId { 
            get 
            { 
                return subProjectId; 
            } 
        }

        private ProjectBase project;
        public ProjectBase Project {
            get 
            {
                return this.project;
            } 
            set 
            {
                this.project = value;

                // A null project resets projectId to 0 and clears SubProject through its setter,
                // which also resets subProjectId.
                if (project == null) {
                    this.projectId = 0;
                    this.SubProject = null;
                    return;
                }

                this.projectId = project.Id;
            }
        }

        private SubProject subProject;
        public SubProject SubProject {
            get 
            {
                return this.subProject;
            } 
            set 
            {
                this.subProject = value;
                // A null subproject gives subProjectId 0.
                this.subProjectId = (subProject == null) ? 0 : subProject.Id;
            }
        }  

        public override FormControlType ControlType 
        { 
            get 
            { 
                return FormControlType.ProjectsList; 
            } 
        }

        public string ProjectsLabel { get; private set; }
        public string SubProjectsLabel { get; private set; }

        public override void Init() {
            this.ProjectsLabel = this.metaData.ProjectsLabel;
            this.SubProjectsLabel = this.metaData.SubProjectsLabel;
        }

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            base.InitData(data);
            
            this.projectId = 0; 
            this.subProjectId = 0; 

            // int.TryParse writes 0 for a missing or non-numeric id. The project objects are not
            // looked up here.
            int.TryParse(data.MetaData.SelectedProjectId, out this.projectId);
            int.TryParse(data.MetaData.SelectedSubProjectId, out this.subProjectId);
        }

        public ProjectsListFormControl(FormControlBase elem): base(elem) 
        {

        }
        
        public override bool Valid() 
        {
            return this.Project != null;
        }

        public override FormControlBase Clone()
        {
            // The backing fields are set directly, so the setters' side effects do not run, and
            // both ids are copied explicitly.
            return new ProjectsListFormControl(this) {
                project = this.Project,
                projectId = this.projectId, 
                subProject = this.SubProject,
                subProjectId = this.subProjectId,
                isParentSubmitted = this.isParentSubmitted
            };
        }

        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                ProjectsListFormControl controlOther = other as ProjectsListFormControl;

                // Beyond the base, only the project is compared; the subproject and the ids are
                // ignored.
                if (this.Project != controlOther.project) {
                    return false;
                }
            }
            else {
                return false; 
            }

            return true;
        }
    }
}
