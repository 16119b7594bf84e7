/*
 * Customer editing contract around one settable CurrentCustomer, with async save, create, select,
 * cancel and next-number calls, plus a two-flag change delegate and a load-type enum.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Customers;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public interface ICustomerOperations
    {
        CustomerEx CurrentCustomer { get; set; }
        Task<SaveCustomerResult> SaveCurrentCustomerAsync();
        Task<BaseResult> CreateNewCustomerAsync();
        Task<CustomerResult> SetCurrentCustomerAsync(CustomerEx item);
        Task<BaseResult> CancelCurrentCustomer(bool force = false, bool preserveRegistration = false);
        Task<CustomerNumberResult> GetNextCustomerNumber();
    }


    public delegate void OnSomethingChanged(bool p, bool n);

    internal enum LoadType
    {
        Backward,
        Forward,
        Accurate,
        /// <summary>
        /// Full is 1024, outside the 0 to 2 run, so it never equals Backward, Forward or Accurate.
        /// </summary>
        Full = 1024,
    } 
}
