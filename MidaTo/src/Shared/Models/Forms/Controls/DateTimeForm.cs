/*
 * Holds a date-time value and a flag restricting it to dates.
 */
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class DateTimeForm : DefinitionBase
    {
        public bool OnlyDate;

        public System.DateTime DateTime;
    }

}
