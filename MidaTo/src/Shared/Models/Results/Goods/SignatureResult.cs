/*
 * Returns signatures; the list is null until set.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results.Goods
{
    public class SignatureResult : BaseResult
    {
        public List<Signature> Signatures { get; set; }
    }
}
