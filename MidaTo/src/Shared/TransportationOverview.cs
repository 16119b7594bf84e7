using System;
using MidaTo.Shared.Models;

#pragma warning disable 0618

namespace MidaTo.Shared
{
	[Obsolete("will be removed in future")]
	public class TransportationOverview : BaseINamed
    {
        public TransportationOverview()
        {

        }

        public DateTime Date{ get; set; }

        public string ProductName { get; set; }

        public string ProjectName { get; set; }

        public string SubProjectName { get; set; }

        public string VehicleName { get; set; }

        public double Amount { get; set; }

        public string Units { get; set; }

        public bool TrailerUsed { get; set; }

        public override string Name
        {
            get;
            set;
        }

        public override int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Among the INamed members only Name and Id hold data. AlternativeId,
        /// LogicAttributeIsSelected, CompareTo and Equals(INamed) throw NotImplementedException on
        /// any use, so this type cannot be sorted or compared through them.
        /// </summary>
        public override string AlternativeId
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override bool LogicAttributeIsSelected
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override int CompareTo(INamed other)
        {
            throw new NotImplementedException();
        }

        public override bool Equals(INamed other)
        {
            throw new NotImplementedException();
        }
    }
}
