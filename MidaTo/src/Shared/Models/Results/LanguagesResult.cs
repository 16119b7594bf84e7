/*
 * Result carrying a list of languages, null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Profile;

namespace MidaTo.Shared.Models.Results
{
    public class LanguagesResult : BaseResult
    {
        public List<Language> Languages { get; set; }
    }
}
