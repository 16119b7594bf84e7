/*
 * Plain hour bank settings: the wage outputs for absence and withdrawal, the export wage, and the
 * allowed range of a user's balance.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using MidaTo.Shared.Models.Wage;

namespace MidaTo.Shared.Models.WorkHours.HourBank
{
    public class HourBankSettings
    {
        public List<Output> WagesForAbsence { get; set; }

        public List<Output> WagesForWithdrawal { get; set; }

        public ExportWage ExportWage { get; set; }

        public double UsersBalanceMaxValue { get; set; }

        public double UsersBalanceMinValue { get; set; }           
    }
}
