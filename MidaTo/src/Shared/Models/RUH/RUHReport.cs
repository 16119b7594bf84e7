using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

#if __DROID__
using global::Android.Locations;
using ZXing.Mobile;
#endif



namespace MidaTo.Shared.Models.RUH
{
    public class RUHReport: BindableBase, ICloneable, IEquatable<RUHReport>
    {
        int id;
        string displayId;
        ProjectBase project;
        Projects.SubProject subProject;

        DateTime eventTime;
        DateTime submissionDate;
        DateTime registrationTime;
        ObservableList<ImageMetaData> images;
        ObservableList<ImageMetaData> imagesBackup;

        bool anonymousSubmission;

        RUHListItem eventType;
        List<RUHListItem> eventInvolved;
        RUHListItem workOperation;
        RUHListItem concerning;
        List<RUHListItem> eventCauses;
        List<RUHListItem> cause;
        List<RUHListItem> relatesTo;


        RUHReport backup;
        bool changed;

        List<RUHReportComment> messages;
        string description;
        string title;
        string immediateMeasuresDescription;
        ReportType reportType;

        public RUHReport(ReportType reportType = ReportType.RUE)
        {
            this.reportType = reportType;
            images = new ObservableList<ImageMetaData>();
            imagesBackup = new ObservableList<ImageMetaData>();

            eventCauses = new List<RUHListItem>();
            eventInvolved = new List<RUHListItem>();
            cause = new List<RUHListItem>();
            relatesTo = new List<RUHListItem>();

            messages = new List<RUHReportComment>();

            ImmediateMeasuresDescription = "";
            Description = "";
        }

        [JsonProperty("RegistrationType")]
        public ReportType ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }
        public string Info { get; set; }
        public DateTime EventTime
        {
            get { return eventTime; }
            set { eventTime = value; }
        }

        public string DisplayId
        {
            get { return displayId; }
            set { displayId = value; }
        }
        public int ChatId { get; set; }

        public int AttachmentId { get; set; }

        [JsonProperty("SubmitDate")]
        public DateTime SubmissionDate
        {
            get { return submissionDate; }
            set { submissionDate = value; }
        }

        public DateTime RegsitrationTime
        {
            get { return registrationTime; }
            set { registrationTime = value; }
        }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public ProjectBase Project
        {
            get { return project; }
            set { SetProperty(ref project, value); }
        }
        public Projects.SubProject SubProject
        {
            get { return subProject; }
            set { SetProperty(ref subProject, value); }
        }
        public RUHListItem EventType
        {
            get { return eventType; }
            set { SetProperty(ref eventType, value); }
        }
        public List<RUHListItem> EventInvolved
        {
            get { return eventInvolved; }
            set { SetProperty(ref eventInvolved, value); }
        }
        public List<RUHListItem> EventCauses
        {
            get { return eventCauses; }
            set { SetProperty(ref eventCauses, value); }
        }

        public List<RUHListItem> RelatesTo
        {
            get { return relatesTo; }
            set { SetProperty(ref relatesTo, value); }
        }
        public List<RUHListItem> Causes
        {
            get { return cause; }
            set { SetProperty(ref cause, value, "Cause"); }
        }
        public RUHListItem WorkOperation
        {
            get { return workOperation; }
            set { SetProperty(ref workOperation, value); }
        }
        public RUHListItem Concerning
        {
            get { return concerning; }
            set { SetProperty(ref concerning, value); }
        }
        public Dictionary<string, List<int>> CollectionFilters { get; set; }

        [JsonProperty("Pictures")]
        public ObservableList<ImageMetaData> Images
        {
            get { return images; }
            set
            {
                images = value;
            }
        }

        public ObservableList<ImageMetaData> ImagesBackup
        {
            get { return imagesBackup; }
            set { imagesBackup = value; }
        }

        public bool AnonymousSubmission
        {
            get { return anonymousSubmission; }
            set { SetProperty(ref anonymousSubmission, value); }
        }

        public bool SubProjectRequired { get; internal set; }
        public int FirmaId { get; set; }
        public int RUEDefinitionId { get; set; }

        [JsonProperty("DefinitionId")]
        public int QDDefinitionId { get; set; }
        public string SubmitterId { get; set; }
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }
        public int? SubProjectId { get; set; }
        public string SubProjectName { get; set; }
        public string EventTypeName { get; set; }
        public string ConcerningName { get; set; }
        public string RelatesToName { get; set; }
        public string CauseName { get; set; }

        public int MessageCount { get; set; }
        public int Severity { get; set; }
        public double EstimatedCost { get; set; }
        public double ActualCost { get; set; }
        public int AbsenceDays { get; set; }
        public double? Lat { get; set; }
        public double? Lon { get; set; }


        public string Title
        {
            get
            {
                return title;
            }
            set 
            {
                
                   title = value == null ? string.Empty : value;
            }
        }

        public string Description
        {
            get 
            {
                
                    return description; 
            }
            set 
            {
                    description = value == null ? string.Empty : value;
            
            }
        }

        public string ImmediateMeasuresDescription
        {
            get 
            {
                return immediateMeasuresDescription;
            }
            set 
            {
                    immediateMeasuresDescription = value == null ? string.Empty : value;
            }
        }
        public string PermanentMeasuresDescription { get; set; }

        public bool IsProcessed { get; set; }
        public bool IsClosed { get; set; }

        [JsonProperty("Definition")]
        public ReportTemplate Template { get; set; }
        public LocationPoint Position { get; internal set; }

        [JsonProperty("Values")]
        public List<ControlPrototype> ControlsData { get; set; }
        public List<RUHReportComment> Messages
        {
            get { return messages; }
            set { SetProperty(ref messages, value); }
        }

        public RUHReportStatus Status { get; set; }



        #region IEqualbliy

        public object Clone()
        {
            RUHReport newReport = new RUHReport(reportType);
            newReport.Id = id;
            newReport.DisplayId = displayId;
            newReport.AttachmentId = AttachmentId;
            newReport.ChatId = ChatId;
            newReport.RUEDefinitionId = RUEDefinitionId;
            newReport.QDDefinitionId = QDDefinitionId;
            newReport.ProjectId = ProjectId;
            newReport.ProjectName = ProjectName;
            newReport.SubProjectId = SubProjectId;
            newReport.SubProjectName = SubProjectName;
            newReport.EventTime = eventTime;
            newReport.SubmissionDate = submissionDate;
            newReport.Title = Title;
            newReport.Description = Description;
            newReport.ImmediateMeasuresDescription = ImmediateMeasuresDescription;
            newReport.Severity = Severity;
            newReport.MessageCount = MessageCount;

            newReport.Status = Status;

            if (project != null)
            {
                if (project.ProjectType == ProjectBaseType.Project)
                {
                    newReport.project = new Projects.Project();
                }
                else
                {
                    newReport.project = new Orders.Order();
                }

                newReport.project.Name = project.Name;
                newReport.project.Id = project.Id;
            }

            if (subProject != null)
            {
                newReport.SubProject = new Projects.SubProject();
                newReport.SubProject.Name = subProject.Name;
                newReport.SubProject.Id = subProject.Id;
            }

            if (eventType != null)
            {
                newReport.EventType = new RUHListItem();
                newReport.EventType.Name = eventType.Name;
                newReport.EventType.Id = eventType.Id;
            }

            if (workOperation != null)
            {
                newReport.WorkOperation = new RUHListItem();
                newReport.WorkOperation.Name = workOperation.Name;
                newReport.WorkOperation.Id = workOperation.Id;
            }

            if (eventInvolved != null)
            {
                newReport.EventInvolved = new List<RUHListItem>();
                for (int index = 0; index < eventInvolved.Count; index++)
                {
                    newReport.EventInvolved.Add(new RUHListItem() { Id = eventInvolved[index].Id, Name = eventInvolved[index].Name });
                }
            }

            if (eventCauses != null)
            {
                newReport.EventCauses = new List<RUHListItem>();
                for (int index = 0; index < eventCauses.Count; index++)
                {
                    newReport.EventCauses.Add(new RUHListItem() { Id = eventCauses[index].Id, Name = eventCauses[index].Name });
                }
            }

            if (concerning != null)
            {
                newReport.Concerning = new RUHListItem();
                newReport.Concerning.Name = concerning.Name;
                newReport.Concerning.Id = concerning.Id;
            }

            if (cause != null)
            {
                newReport.cause = new List<RUHListItem>();
                for (int index = 0; index < cause.Count; index++)
                {
                    newReport.cause.Add(new RUHListItem() { Id = cause[index].Id, Name = cause[index].Name });
                }
            }

            if (relatesTo != null)
            {
                newReport.relatesTo = new List<RUHListItem>();
                for (int index = 0; index < relatesTo.Count; index++)
                {
                    newReport.relatesTo.Add(new RUHListItem() { Id = relatesTo[index].Id, Name = relatesTo[index].Name });
                }
            }

            if (ControlsData != null)
            {
                newReport.ControlsData = new List<ControlPrototype>();
                for (int index = 0; index < ControlsData.Count; index++)
                {
                    newReport.ControlsData.Add(ControlsData[index]);
                }
            }


            if (images != null)
            {
                newReport.Images = new ObservableList<ImageMetaData>();
                for (int index = 0; index < images.Count; index++)
                {
                    newReport.images.Add(images[index]);
                }
            }

            if (messages != null)
            {
                newReport.messages = new List<RUHReportComment>();
                for (int index = 0; index < messages.Count; index++)
                {
                    newReport.messages.Add(messages[index]);
                }
            }

            newReport.Lat = Lat;
            newReport.Lon = Lon;
            if (Position != null)
            {
                newReport.Position = new LocationPoint() { Lat = Position.Lat, Lon = Position.Lon, Accuracy = Position.Accuracy };
            }
            newReport.SubmitterId = SubmitterId;

            return newReport;
        }

        public bool Equals()
        {
            return Equals(backup);
        }

        //Compares all fields  that is changable on the Edit page
        public bool Equals(RUHReport other)
        {
            bool value = true;

            if (other == null)
            {
                return value = false;
            }         

            if (reportType != other.reportType)
            {
                value = false;
            }

            if (id != other.id)
            {
                value = false;
            }

            if (RUEDefinitionId != other.RUEDefinitionId)
            {
                value = false;
            }

            if (this.project == null && other.project != null)
            {
                value = false;
            }

            if (other.project == null && this.project != null)
            {
                value = false;
            }

            if (this.project != null && other.project != null)
            {
                if (this.project.Id != other.project.Id)
                {
                    value = false;
                }
            }

            if (subProject == null && other.subProject != null)
            {
                value = false;
            }

            if (other.subProject == null && subProject != null)
            {
                value = false;
            }

            if (subProject != null && other.subProject != null)
            {
                if (subProject.Id != other.subProject.Id)
                {
                    value = false;
                }
            }

            if (eventType == null && other.eventType != null)
            {
                value = false;
            }

            if (other.eventType == null && eventType != null)
            {
                value = false;
            }

            if (eventType != null && other.eventType != null)
            {
                if (eventType.Id != other.eventType.Id)
                {
                    value = false;
                }
            }

            if (workOperation == null && other.workOperation != null)
            {
                value = false;
            }

            if (other.workOperation == null && workOperation != null)
            {
                value = false;
            }

            if (workOperation != null && other.workOperation != null)
            {
                if (workOperation.Id != other.workOperation.Id)
                {
                    value = false;
                }
            }

            if (concerning == null && other.concerning != null)
            {
                value = false;
            }

            if (other.concerning == null && concerning != null)
            {
                value = false;
            }

            if (concerning != null && other.concerning != null)
            {
                if (concerning.Id != other.concerning.Id)
                {
                    value = false;
                }
            }


            RUHListItemEqualityComparer comparer = new RUHListItemEqualityComparer();

            if (eventInvolved == null && other.eventInvolved != null)
            {
                value = false;
            }

            if (other.eventInvolved == null && eventInvolved != null)
            {
                value = false;
            }

            if (eventInvolved != null && other.eventInvolved != null)
            {
                if (eventInvolved.Except(other.eventInvolved, comparer).Count() > 0 || other.eventInvolved.Except(eventInvolved, comparer).Count() > 0)
                {
                    value = false;
                }
            }

            if (eventCauses == null && other.eventCauses != null)
            {
                value = false;
            }

            if (other.eventCauses == null && eventCauses != null)
            {
                value = false;
            }

            if (eventCauses != null && other.eventCauses != null)
            {
                if (eventCauses.Except(other.eventCauses, comparer).Count() > 0 || other.eventCauses.Except(eventCauses, comparer).Count() > 0)
                {
                    value = false;
                }
            }

            if (relatesTo == null && other.relatesTo != null)
            {
                value = false;
            }

            if (other.relatesTo == null && relatesTo != null)
            {
                value = false;
            }

            if (relatesTo != null && other.relatesTo != null)
            {
                if (relatesTo.Except(other.relatesTo, comparer).Count() > 0 || other.relatesTo.Except(relatesTo, comparer).Count() > 0)
                {
                    value = false;
                }
            }


            if (cause == null && other.cause != null)
            {
                value = false;
            }

            if (other.cause == null && cause != null)
            {
                value = false;
            }

            if (cause != null && other.cause != null)
            {
                if (cause.Except(other.cause, comparer).Count() > 0 || other.cause.Except(cause, comparer).Count() > 0)
                {
                    value = false;
                }
            }

            if (!eventTime.Equals(other.eventTime))
            {
                value = false;
            }

            if (Severity != other.Severity)
            {
                value = false;
            }

            if (!string.Equals(Title, other.Title))
            {
                value = false;
            }

            if (!string.Equals(Description, other.Description))
            {
                value = false;
            }

            if (!string.Equals(ImmediateMeasuresDescription, other.ImmediateMeasuresDescription))
            {
                value = false;
            }

            if (value)
            {
                value = EqualsImages(other);
            }

            return value;
        }

        public void RestoreImagesBackup()
        {
            images.Clear();
            for (int index = 0; index < imagesBackup.Count; index++)
            {
                images.Add(imagesBackup[index]);
            }
        }

        public void BackupImages()
        {
            imagesBackup.Clear();
            for (int index = 0; index < images.Count; index++)
            {
                imagesBackup.Add(images[index]);
            }
        }

        public bool EqualsImagesLocal()
        {
            bool value = true;
            if (images.Count != imagesBackup.Count)
            {
                value = false;
            }
            else
            {
                //Ordering by status and url so that we get the same items on top.
                images.Sort(new ImageMetaDataComparer());
                imagesBackup.Sort(new ImageMetaDataComparer());
                for (int index = 0; index < images.Count; index++)
                {
                    if (images[index].Status != imagesBackup[index].Status)
                    {
                        value = false;
                        break;
                    }
                }
                for (int index = 0; index < images.Count; index++)
                {
                    if (string.Compare(images[index].Url, imagesBackup[index].Url, true) != 0)
                    {
                        value = false;
                    }
                }
            }

            return value;
        }

        public bool EqualsImages()
        {
            return EqualsImages(backup);
        }

        private bool EqualsImages(RUHReport other)
        {
            bool value = true;

            if (images.Count != other.images.Count)
            {
                value = false;
            }
            else
            {
                //Ordering by status and url so that we get the same items on top.
                images.Sort(new ImageMetaDataComparer());
                other.images.Sort(new ImageMetaDataComparer());
                for (int index = 0; index < images.Count; index++)
                {
                    if (images[index].Status != other.images[index].Status)
                    {
                        value = false;
                        break;
                    }
                }
                for (int index = 0; index < images.Count; index++)
                {
                    if (string.Compare(images[index].Url, other.images[index].Url, true) != 0)
                    {
                        value = false;
                    }
                }
            }

            return value;
        }

        #endregion IEquality

        public void SetBackup(ref RUHReport backup)
        {
            this.backup = backup;
            changed = false;
        }
    }
}
