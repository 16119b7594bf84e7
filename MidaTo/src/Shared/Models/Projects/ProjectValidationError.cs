/*
 * Pairs codes 1 to 11 with localized messages for project validation. Each message is read from
 * ViewModelBase.StringService every time a getter runs. InitErrors finds the getters by reflection
 * and adds one freshly built instance of each to the shared Items list. Items is empty until then,
 * so StringService has to be available before InitErrors is called.
 */
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Projects
{
    public class ProjectValidationError
    {
        public int Code { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Every getter returns a new instance, so compare errors by Code; reference equality will
        /// not work.
        /// </summary>
        public static ProjectValidationError Error1
        {
            get
            {
                return new ProjectValidationError()
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.ProjectError1
                };
            }
        }

        public static ProjectValidationError Error2
        {
            get
            {
                return new ProjectValidationError() { Code = 2, Error = ViewModelBase.StringService.ProjectError2 };
            }
        }

        public static ProjectValidationError Error3
        {
            get
            {
                return new ProjectValidationError() { Code = 3, Error = ViewModelBase.StringService.ProjectError3 };
            }
        }

        public static ProjectValidationError Error4
        {
            get
            {
                return new ProjectValidationError() { Code = 4, Error = ViewModelBase.StringService.ProjectError4 };
            }
        }

        public static ProjectValidationError Error5
        {
            get
            {
                return new ProjectValidationError() { Code = 5, Error = ViewModelBase.StringService.ProjectError5 };
            }
        }

        public static ProjectValidationError Error6
        {
            get
            {
                return new ProjectValidationError() { Code = 6, Error = ViewModelBase.StringService.ProjectError6 };
            }
        }

        public static ProjectValidationError Error7
        {
            get
            {
                return new ProjectValidationError() { Code = 7, Error = ViewModelBase.StringService.ProjectError7 };
            }
        }

        public static ProjectValidationError Error8
        {
            get
            {
                return new ProjectValidationError() { Code = 8, Error = ViewModelBase.StringService.ProjectError8 };
            }
        }

        public static ProjectValidationError Error9
        {
            get
            {
                return new ProjectValidationError() { Code = 9, Error = ViewModelBase.StringService.ProjectError9 };
            }
        }

        public static ProjectValidationError Error10
        {
            get
            {
                return new ProjectValidationError() { Code = 10, Error = ViewModelBase.StringService.ProjectError10 };
            }
        }
        public static ProjectValidationError Error11
        {
            get
            {
                return new ProjectValidationError() { Code = 11, Error = ViewModelBase.StringService.ProjectError11 };
            }
        }
      
        /// <summary>
        /// Public and settable, so callers can replace the whole list; InitErrors adds to whatever
        /// list is current.
        /// </summary>
        public static List<ProjectValidationError> Items { get; set; }

        static ProjectValidationError()
        {
            Items = new List<ProjectValidationError>();
        }

        public static void InitErrors()
        {
            // StartsWith("Error") also matches Error10 and Error11. The instance Error property is
            // excluded because only static members are requested. The order of entries follows
            // GetProperties, which .NET does not guarantee.
            var properties = typeof(ProjectValidationError)
                .GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(x => x.Name.StartsWith("Error"))
                .ToArray();

            // Each call adds all eleven again, so a second call leaves every code in Items twice.
            foreach (var prop in properties)
            {
                ProjectValidationError item = (ProjectValidationError)prop.GetValue(null, null);
                Items.Add(item);
            }
        }
    }
}
