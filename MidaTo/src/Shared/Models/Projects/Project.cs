/*
 * Models a project that is also a mutable list of its sub-projects. The IList members forward to a
 * private List, and each call that changes it goes through OnCollectionChanged so bound views can
 * refresh. Properties backed by fields notify through SetProperty from the base type. HasGeofence,
 * IsAbsence, CanEdit, DepartmentsRef and Descriptions are plain auto-properties that raise
 * nothing. The DTO constructor chains to the parameterless one first, so the list and collections
 * exist before it fills them, and it parses the department and work-description JSON strings.
 * Equality and ordering go by the numeric Id alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.WorkDescriptions;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Projects
{
    /// <summary>
    /// Acts as its own list of sub-projects; every change raises CollectionChanged as a Reset,
    /// without the affected items or index.
    /// </summary>
    public class Project : ProjectBase, IList<SubProject>, INotifyCollectionChanged, IEquatable<Project>, IComparable<Project>
    {
        public override ProjectBaseType ProjectType => ProjectBaseType.Project;

        private string alternativeId;
        /// <summary>
        /// Kept out of JSON, so serialized projects carry only the numeric Id.
        /// </summary>
        [JsonIgnore()]
        public override string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value, "AlternativeId"); }
        }

        private bool logicAttributeIsSelected;

        [JsonIgnore()]
        public override bool LogicAttributeIsSelected { get { return logicAttributeIsSelected; } set { SetProperty(ref logicAttributeIsSelected, value, "LogicAttributeIsSelected"); } }

        private List<SubProject> _list;

        /// <summary>
        /// Serialized under the server's name "HasSubprojects" while the C# name differs in case.
        /// </summary>
        private bool hasSubprojects;
        //alias json MUST match actual json from server
        [JsonProperty(PropertyName = "HasSubprojects")]
        public override bool HasSubProjects
        {
            get { return hasSubprojects; }
            set
            {
                SetProperty(ref hasSubprojects, value, "HasSubProjects");
            }
        }

        bool showInRegistrations;
        public bool ShowInRegistrations
        {
            get { return showInRegistrations; }
            set { SetProperty(ref showInRegistrations, value, "ShowInRegistrations"); }
        }

        bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                SetProperty(ref isActive, value, "IsActive");
            }
        }

        public bool HasGeofence { get; set; }

        public bool IsAbsence { get; set; }

        public bool CanEdit { get; set; }

        public List<int> DepartmentsRef { get; set; }

        public ObservableCollection<INamed> Descriptions { get; set; }

        #region interface IList<SubProject>

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// List&lt;T&gt; reports false through the non-generic IList cast, so callers see a
        /// writable collection.
        /// </summary>
        public bool IsReadOnly => ((IList)_list).IsReadOnly;

        /// <summary>
        /// Only code in this assembly can set it, as the DTO constructor does.
        /// </summary>
        public bool IsFavorite { get; internal set; }

        public SubProject this[int index]
        {
            get
            {
                // Only the upper bound is checked here; a negative index is left to the inner List
                // to reject.
                if (_list.Count <= index)
                    throw (new IndexOutOfRangeException());
                return _list[index];
            }
            set
            {
                if (_list.Count <= index)
                    throw (new IndexOutOfRangeException());
                // Replacing an item raises no CollectionChanged, unlike Add, Insert, RemoveAt and
                // Remove, so views bound to the list do not refresh on this path.
                _list[index] = value;
            }
        }

        public IEnumerator<SubProject> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public void Add(SubProject item)
        {
            _list.Add(item);
            // Add and Insert both pass Add, but handlers still receive Reset from
            // OnCollectionChanged.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add);

        }

        public void Clear()
        {
            _list.Clear();
            this.OnCollectionChanged(NotifyCollectionChangedAction.Reset);

        }

        public bool Contains(SubProject item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(SubProject[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int IndexOf(SubProject item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, SubProject item)
        {
            _list.Insert(index, item);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add);

        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Remove);

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Raises the change notification even when nothing was removed and ret is false.
        /// </summary>
        bool ICollection<SubProject>.Remove(SubProject item)
        {
            var ret = _list.Remove(item);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Remove);
            return ret;
        }
        #endregion

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The action argument never reaches the event args; it only records what the caller did.
        /// Copying the delegate to a local first keeps the null check valid if the last handler
        /// unsubscribes in between.
        /// </summary>
        public void OnCollectionChanged(NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Add)
        {
            var handler = this.CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        /// <summary>
        /// Compares Ids only and reads other.id without a null check, so a null argument throws.
        /// </summary>
        public bool Equals(Project other)
        {
            return this.id == other.id;
        }

        /// <summary>
        /// A null other returns -1, so in this overload an instance sorts before null, the opposite
        /// of CompareTo(INamed). Otherwise Ids decide, e.g. Id 4 against Id 9 gives a negative
        /// result.
        /// </summary>
        public int CompareTo(Project other)
        {
            if (other == null)
                return -1;
            if (this == null)
                return -1;
            return this.Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Any INamed with the same Id matches, including a SubProject or another kind of project.
        /// </summary>
        public override bool Equals(INamed other)
        {
            if (other == null)
                return false;
            return this.id == other.Id;
        }

        /// <summary>
        /// Null sorts first because any instance compares greater than it.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            if (other == null)
                return 1;
            return id.CompareTo(other.Id);
        }


        public Project()
        {
            // Created here so Count, Add and the DTO constructor's Descriptions.Add never see null
            // collections.
            _list = new List<SubProject>();
            Descriptions = new ObservableCollection<INamed>();
            DepartmentsRef = new List<int>();
        }

        /// <summary>
        /// Departments and WorkDescriptions arrive as JSON strings; a null WorkDescriptions result
        /// makes the loop throw.
        /// </summary>
        public Project(ProjectDTO dto) : this()
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.HasSubProjects = dto.HasSubprojects;
            this.IsAbsence = dto.IsAbsence;
            this.HasGeofence = dto.HasGeofence;
            // Replaces the empty list from this(); for example "[3,7]" gives a list holding 3 and
            // 7, while the JSON text null leaves DepartmentsRef null.
            this.DepartmentsRef = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(dto.Departments);

            // Each entry is read as a key/value pair, e.g. [{"Key":2,"Value":"Paint"}] becomes one
            // WorkDescription with Id 2 and Name "Paint".
            var workDescriptions = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValuePair<int, string>>>(dto.WorkDescriptions);
            foreach (var item in workDescriptions)
            {
                this.Descriptions.Add(new WorkDescription() { Id = item.Key, Name = item.Value });
            }

            this.ShowInRegistrations = dto.ShowInRegistrations;
            this.CanEdit = dto.CanEdit;
            this.IsActive = dto.IsActive;
            // IsDone and IsFavorite go through their property setters, while the next two fields
            // below are set directly.
            this.IsDone = dto.IsDone;
            // isOrder and number are written to fields directly, so no PropertyChanged is raised
            // for them.
            this.isOrder = dto.IsOrder;
            this.IsFavorite = dto.IsFavorite;
            this.number = dto.Number;
        }


        public override string ToString()
        {
            // Returns the raw name field, so an unnamed project prints as null.
            return this.name;
        }
    }
}
