/*
 * Internal signature contract with fill state, name, URL and Reset.
 */
namespace MidaTo.Shared.Models
{
    internal interface ISignature
    {
        bool IsFilled { get; }
        string Name { get; set; }
        string Url { get; set; }

        void Reset();
    }
}
