/*
 * Validation errors for an observation suggestion, for an empty project, sub-project, type, title
 * or description. Codes run from 1 to 5. Each static ErrorN getter builds a new object with text
 * taken from ViewModelBase.StringService at access time. InitErrors collects all of them by
 * reflection into the shared Items list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.IAS
{
    public class IASError
    {
        /// <summary>
        /// Starts empty in the static constructor and is filled only by InitErrors.
        /// </summary>
        public static List<IASError> Items { get; private set; }

        public int Code { get; private set; }
        public string Error { get; private set; }

        static IASError()
        {
            Items = new List<IASError>();
        }

        public static IASError Error1
        {
            get
            {
                return new IASError()
                {
                    Code = 1,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Project)
                };
            }
        }

        public static IASError Error2
        {
            get
            {
                return new IASError()
                {
                    Code = 2,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.SubProject)
                };
            }
        }

        public static IASError Error3
        {
            get
            {
                return new IASError()
                {
                    Code = 3,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Type)
                };
            }
        }

        public static IASError Error4
        {
            get
            {
                return new IASError()
                {
                    Code = 4,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Title)
                };
            }
        }

        public static IASError Error5
        {
            get
            {
                return new IASError()
                {
                    Code = 5,
                    Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Description)
                };
            }
        }

        /// <summary>
        /// Finds public static properties whose names start with "Error". Items fails that name
        /// test, and the instance Error property is excluded by BindingFlags.Static. It invokes
        /// each getter and appends the result, so a second call adds all five again. Reflection
        /// does not promise any property order, so the order of Items should not be relied on.
        /// </summary>
        public static void InitErrors()
        {
            var errors = typeof(IASError).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).Where(x => x.Name.StartsWith("Error")).ToArray();
            foreach (var errorProperty in errors)
            {
                IASError property = (IASError)errorProperty.GetValue(null, null);
                Items.Add(property);
            }
        }
    }
}
