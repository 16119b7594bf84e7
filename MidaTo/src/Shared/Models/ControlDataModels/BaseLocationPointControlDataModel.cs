/*
 * Abstract base for controls holding one LocationPoint. It hides the base IsRequired and IsVisible
 * with plain auto properties, so setting them through this type bypasses the base fields and
 * raises no VisibleChanged.
 */
using System;
using System.Runtime.CompilerServices;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseLocationPointControlDataModel : BaseControlDataModel, ILocationPointControlDataModel
    {
        public abstract LocationPoint LocationPoint { get; set; }
        public new virtual bool IsRequired { get; set; }
        public new virtual bool IsVisible { get; set; }

        public event Action LocationPointChanged;
    }
}
