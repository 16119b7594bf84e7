/*
 * Result carrying a list of phone prefixes, null until set.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results
{
	public class PhonePrefixesResult: BaseResult
	{
        public List<PhonePrefix> Prefixes { get; set; }
    }
}
