/*
 * Models a node in a tree of form categories or projects. Each node holds child categories or
 * sub-projects, a list of form definitions, temporary forms and form counts. Which child list
 * ChildCollection returns depends on the mode field, and the ParentId, ChildFormCategories and
 * SubProjects setters all change that field, so the last of these setters to run decides it. A
 * search term stored on the node filters both ChildCollection and FormDefinitions by a
 * case-insensitive substring match on names, using the culture of FormsViewModel.Instance.
 * Equality and ordering go by Id alone.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared;
using System.Collections.Generic;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.ViewModels;
namespace MidaTo.Shared.Models.Forms
{
    public class FormCategory : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        private string alternativeId;
        private int id;

        private bool logicAttributeIsSelected;
        private string name;
        private int amountOfForms;
        private int amountOfTemporaryForms;

        private List<FormCategory> childFormCategories;

        private List<FormCategory> subProjects;

        /// <summary>
        /// Holds the last filtered result built by ChildCollection; it is rebuilt on every read
        /// while a search term is set.
        /// </summary>
        private List<FormCategory> filteredCollection;
        private List<FormDefinition> formDefinitions;
        private List<Form> temporaryForms;
        private int? parentId;
        private FormCategoryMode mode;
        private bool isTemporary;

        /// <summary>
        /// Only the bool constructor sets this flag; no setter changes it later.
        /// </summary>
        public bool IsTemporary
        {
            get { return isTemporary; }
        }

        private string subCategoriesAndFormsSearchTerm;

        /// <summary>
        /// Only this constructor creates both child lists up front; the others leave one or both
        /// null and rely on the getters' null handling.
        /// </summary>
        public FormCategory()
        {
            childFormCategories = new List<FormCategory>();
            subProjects = new List<FormCategory>();
            filteredCollection = new List<FormCategory>();
        }
        public FormCategory(FormCategoryMode mode)
        {
            this.mode = mode;
            filteredCollection = new List<FormCategory>();
        }

        public FormCategory(bool isTemp)
        {
            isTemporary = isTemp;
            filteredCollection = new List<FormCategory>();
        }

        /// <summary>
        /// dto.FormDefinitions is parsed as a JSON array of Key/Value pairs, each becoming a
        /// FormDefinition with Id from Key and Name from Value; for example
        /// [{"Key":3,"Value":"Service"}] yields one definition with Id 3 and Name "Service".
        /// </summary>
        public FormCategory(FormCategoryDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            AmountOfForms = dto.AmountOfForms;
            AmountOfTemporaryForms = dto.AmountOfTemporaryForms;
            var formData = JsonConvert.DeserializeObject<List<KeyValuePair<int, string>>>(dto.FormDefinitions);

            // The Add calls below reach the stored list because no search term is set yet, so the
            // FormDefinitions getter returns the field itself rather than a filtered copy.
            FormDefinitions = new List<FormDefinition>();
            for (int i = 0; i < formData.Count; i++)
            {
                FormDefinitions.Add(new FormDefinition()
                {
                    Id = formData[i].Key,
                    Name = formData[i].Value,
                });
            }

            // Setting ChildFormCategories switches mode to Category, so a node built from a DTO
            // lists its child categories in ChildCollection.
            ChildFormCategories = new List<FormCategory>();
            filteredCollection = new List<FormCategory>();
        }

        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public FormCategory Parent{ get; set; }

        public bool LogicAttributeIsSelected
        {
            get => logicAttributeIsSelected;
            set => SetProperty(ref logicAttributeIsSelected, value);
        }

        /// <summary>
        /// The getter prefixes the parent's Name, which itself recurses, so a node "B" under "A"
        /// under "Root" reads "Root → A → B"; the setter stores only the node's own part.
        /// </summary>
        public string Name
        {
            get
            {
                var fullName = name;

                if (Parent != null)
                {
                    fullName = string.Format("{0} → {1}", Parent.Name, name);
                }

                return fullName;
            }
            set => SetProperty(ref name, value);
        }

        public int AmountOfForms
        {
            get => amountOfForms;
            set => SetProperty(ref amountOfForms, value);
        }

        public int AmountOfTemporaryForms
        {
            get => amountOfTemporaryForms;
            set => SetProperty(ref amountOfTemporaryForms, value);
        }
        public int? ParentId
        {
            get => parentId;
            // Any assignment, even null, forces mode to Project and overrides a Category mode set
            // earlier by ChildFormCategories.
            set
            {
                mode = FormCategoryMode.Project;
                SetProperty(ref parentId, value);
            }
        }

        public FormCategoryMode Mode => mode;

        public List<FormCategory> ChildFormCategories
        {
            get
            {
                // When the field is null, the getter returns a fresh empty list without storing
                // it, so items added to that list are not kept on the node.
                if (childFormCategories == null)
                {
                    return new List<FormCategory>();
                }
                return childFormCategories;
            }
            set
            {
                mode = FormCategoryMode.Category;
                SetProperty(ref childFormCategories, value);
            }
        }

        public List<FormCategory> SubProjects
        {
            get
            {
                if (subProjects == null)
                {
                    return new List<FormCategory>();
                }
                return subProjects;
            }
            set
            {
                // Unlike ParentId, this setter only turns a Noone mode into Project and leaves an
                // existing Category mode in place.
                if (mode == FormCategoryMode.Noone)
                {
                    mode = FormCategoryMode.Project;
                }
                SetProperty(ref subProjects, value);
            }
        }

        public List<FormCategory> ChildCollection
        {
            get
            {
                // Project nodes list SubProjects; all other modes list ChildFormCategories.
                var children = ChildFormCategories;
                if (mode == FormCategoryMode.Project)
                {
                    children = SubProjects;
                }

                var returnFilteredValues = false;
                if (!string.IsNullOrEmpty(subCategoriesAndFormsSearchTerm))
                {
                    // Matches are found with the culture's CompareInfo, ignoring case. Because
                    // Name includes the parent chain when Parent is set, a term that matches an
                    // ancestor's name keeps the child too.
                    filteredCollection = new List<FormCategory>(children.Where(x => FormsViewModel.Instance.Culture.CompareInfo.IndexOf(x.Name, subCategoriesAndFormsSearchTerm, CompareOptions.IgnoreCase) >= 0));
                    returnFilteredValues = true;
                }
                else
                {
                    returnFilteredValues = false;
                }

                if (returnFilteredValues)
                {
                    return filteredCollection;
                }

                // With no search term the underlying list itself is returned, not a copy.
                return children;
            }
        }

        public string SubCategoriesAndFormsSearchTerm
        {
            get => subCategoriesAndFormsSearchTerm;
            set => SetProperty(ref subCategoriesAndFormsSearchTerm, value);
        }
        public List<FormDefinition> FormDefinitions
        {
            get
            {
                // Unlike ChildFormCategories, a missing list is created and stored here.
                if (formDefinitions == null)
                {
                    formDefinitions = new List<FormDefinition>();
                }

                var formDefTmp = formDefinitions;
                List<FormDefinition> filtered = null;
                var returnFilteredValues = false;

                if (!string.IsNullOrEmpty(subCategoriesAndFormsSearchTerm))
                {
                    filtered = new List<FormDefinition>(formDefTmp.Where(x => FormsViewModel.Instance.Culture.CompareInfo.IndexOf(x.Name, subCategoriesAndFormsSearchTerm, CompareOptions.IgnoreCase) >= 0));
                    returnFilteredValues = true;
                }
                else
                {
                    returnFilteredValues = false;
                }

                  // A filtered result is a new list, so changes to it do not reach the stored
                  // definitions; only the unfiltered path returns the stored list.
                  return returnFilteredValues && filtered != null ? filtered : formDefTmp;
            }
            set => SetProperty(ref formDefinitions, value);
        }
        
        public List<Form> TemporaryForms
        {
            get
            {
                if (temporaryForms == null)
                {
                    temporaryForms = new List<Form>();
                }
                return temporaryForms;
            }
            set => SetProperty(ref temporaryForms, value);
        }

        public string AlternativeId
        {
            get => alternativeId;
            set => SetProperty(ref alternativeId, value);
        }

        public long LongId { get; set; }

        /// <summary>
        /// Ordering uses Id only and ignores Name, so Id 4 sorts before Id 9 whatever the names
        /// are.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        /// <summary>
        /// Two categories with the same Id count as equal even when their names or children differ.
        /// </summary>
        public bool Equals(INamed other)
        {
            if (id != other.Id)
            {
                return false;
            }
            return true;
        }
    }
}
