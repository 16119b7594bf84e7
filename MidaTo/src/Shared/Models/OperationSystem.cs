/*
 * Platforms iOS 0 (the default) and Android 1.
 */
namespace MidaTo.Shared.Models
{
    public enum OperationSystem
    {
        iOS = 0,
        Android = 1
    }
}
