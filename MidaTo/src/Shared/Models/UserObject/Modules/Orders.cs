/*
 * Serializable settings class with no members; Options.Orders holds an instance of it.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Orders
    {
    }
}
