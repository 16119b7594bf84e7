/*
 * Builds numbered form validation errors and gathers them into a shared static catalogue, and
 * defines the form save result that reports them. Each ErrorN getter makes a new instance that
 * pairs a fixed Code with text read from ViewModelBase.StringService at the moment of the read.
 * The static constructor leaves Items empty, and InitErrors uses reflection to call every static
 * ErrorN getter and append the results. ViewModelBase.StringService must be set before InitErrors
 * or any ErrorN getter runs, because each getter dereferences it. SaveFormResult carries the
 * server's answer to a form save and can deep-copy itself through ICloneable.
 */
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Results.Forms
{
    /// <summary>
    /// Pairs a numeric Code with display text. The static ErrorN members and Items form a catalogue
    /// shared by all code in the process.
    /// </summary>
    public class FormValidationError
    {
        public int Code { get; set; }

        public string Error { get; set; }
        
        /// <summary>
        /// None of the ErrorN getters assign this, so catalogue entries keep the default 0.
        /// </summary>
        public int DefinitionId { get; set; }

        /// <summary>
        /// Every read builds a new object and fetches its text at that moment, so two reads give
        /// two separate instances. If StringService is null, the read throws a
        /// NullReferenceException.
        /// </summary>
        public static FormValidationError Error0
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 0,
                    Error =
                        ViewModelBase.StringService.FormError0
                };
            }
        }

        public static FormValidationError Error1
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 1,
                    Error = ViewModelBase.StringService.FormError1
                };
            }
        }

        public static FormValidationError Error2
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 2,
                    Error = ViewModelBase.StringService.FormError2
                };
            }
        }

        public static FormValidationError Error3
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 3,
                    Error = ViewModelBase.StringService.FormError3
                };
            }
        }

        public static FormValidationError Error4
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 4,
                    Error = ViewModelBase.StringService.FormError4
                };
            }
        }

        public static FormValidationError Error5
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 5,
                    Error = ViewModelBase.StringService.FormError5
                };
            }
        }

        public static FormValidationError Error6
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 6,
                    Error = ViewModelBase.StringService.FormError6
                };
            }
        }

        public static FormValidationError Error7
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 7,
                    Error = ViewModelBase.StringService.FormError7
                };
            }
        }

        public static FormValidationError Error8
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 8,
                    Error = ViewModelBase.StringService.FormError8
                };
            }
        }

        public static FormValidationError Error9
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 9,
                    Error = ViewModelBase.StringService.FormError9
                };
            }
        }

        public static FormValidationError Error10
        {
            get
            {
                return new FormValidationError()
                {
                    Code = 10,
                    Error = ViewModelBase.StringService.GoodsError50
                };
            }
        }

        /// <summary>
        /// Catalogue that InitErrors fills. The setter is public, so any code can swap out the
        /// whole list.
        /// </summary>
        public static List<FormValidationError> Items { get; set; }

        /// <summary>
        /// The static constructor runs before the first use of any static member, so Items is an
        /// empty list, never null, even before InitErrors.
        /// </summary>
        static FormValidationError()
        {
            Items = new List<FormValidationError>();
        }

        /// <summary>
        /// Collects each static property whose name starts with "Error" (Error0 to Error10, so 11
        /// of them) and appends one fresh instance of each to Items. The instance property Error is
        /// left out because only Static properties are requested. Items is never cleared here, so a
        /// second call appends the 11 entries again and the list holds 22.
        /// </summary>
        public static void InitErrors()
        {
            // The order follows what GetProperties returns, and reflection does not promise
            // declaration order, so look entries up by Code rather than by position.
            var fields = typeof(FormValidationError).GetProperties(BindingFlags.NonPublic |
                                                                   BindingFlags.Public | BindingFlags.Static)
                .Where(x => x.Name.StartsWith("Error")).ToArray();

            foreach (var fieldInfo in fields)
            {
                // GetValue(null) calls the static getter, so each entry keeps the text
                // StringService returned during this call. Later changes to those strings do not
                // reach Items.
                var error = (FormValidationError)fieldInfo.GetValue(null);

                FormValidationError.Items.Add(error);
            }
        }
    }


    /// <summary>
    /// Answer to a form save, giving the server Id, a message, the saved Form list and a type for
    /// the message. It can produce an independent deep copy.
    /// </summary>
    public class SaveFormResult : BaseResult, ICloneable
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public List<Form> Result { get; set; }
        
        /// <summary>
        /// Reads Id as a FormValidationErrorCode when Id matches a defined member and returns None
        /// otherwise. For example, an Id that matches no member gives None instead of an unnamed
        /// enum value.
        /// </summary>
        public FormValidationErrorCode InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(FormValidationErrorCode), Id))
                    return FormValidationErrorCode.None;
                return (FormValidationErrorCode)Id;
            }
        }
        
        public int DefinitionId { get; set; }
        public int BackStepsCount { get; set; }

        public SaveFormAdditionalErrorType MessageType { get; set; }

        /// <summary>
        /// Result starts as an empty list, so Clone and callers can read Count without a null
        /// check.
        /// </summary>
        public SaveFormResult()
        {
            Result = new List<Form>();
        }

        /// <summary>
        /// Builds a new SaveFormResult and copies Id, DefinitionId, BackStepsCount, Error, Title
        /// and Message into it. It then clones each Form through Form.Clone, so the copy's list and
        /// its elements are separate from this instance's.
        /// </summary>
        public object Clone()
        {
            var clone = new SaveFormResult();
            clone.Id = Id;
            clone.DefinitionId = DefinitionId;
            clone.BackStepsCount = BackStepsCount;
            clone.Error = Error;
            clone.Title = Title;
            clone.Message = Message;

            if (Result.Count > 0)
            {
                for (var i = 0; i < Result.Count; i++)
                {
                    // Clone returns object, so a cast is needed. A null element in Result would
                    // throw here.
                    var item = (Form)Result[i].Clone();
                    clone.Result.Add(item);
                }
            }

            return clone;
        }
    }
}
