/*
 * Contract for an action run asynchronously with any number of arguments, giving a boolean result.
 */
using System.Threading.Tasks;

namespace MidaTo.Android.Interfaces
{
    public interface IActionExecutable
    {
        Task<bool> ExecuteAsync(params object[] args);
    }
}
