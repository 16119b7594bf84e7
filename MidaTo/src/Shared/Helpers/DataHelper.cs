/*
 * Declares an empty class with no members or behavior.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Helpers
{
    public class DataHelper
    {

    }
}
