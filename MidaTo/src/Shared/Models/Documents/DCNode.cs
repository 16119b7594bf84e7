/*
 * A document center tree node that keeps a link to its parent and an observable list of children,
 * plus its node, reference and access types.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Documents
{
	/// <summary>
	/// Represents a node in the document center tree
	/// </summary>
	public class DCNode : BaseINamed, ICloneable, IEquatable<DCNode>
	{
		#region Fields

		private DCNode parent;

		private ObservableList<DCNode> children;

		private string path;

		#endregion

		#region Constructor / Destructor

		public DCNode(DCNode parent = null)
		{
			this.parent = parent;

			this.children = new ObservableList<DCNode>();
		}

		#endregion

		#region Properties

		public NodeType NodeType { get; set; }

		public NodeReferenceType ReferenceType { get; set; }

		public NodeAccessLevel Access { get; set; }

		public DCNode Parent
		{
			get { return this.parent; }
			// Only stores the link; the node is not added to the new parent's Children.
			set
			{
				this.parent = value;
			}
		}

		public ObservableList<DCNode> Children
		{
			get { return this.children; }
			set
			{
				this.SetProperty(ref this.children, value);
			}
		}

		#endregion

		#region Methods

		public string GetPath()
		{
			return path;
		}

		public object Clone()
		{
			return new DCNode();
		}

		/// <summary>
		/// Uses reference identity, so two nodes with the same Id and Name are still unequal.
		/// </summary>
		public bool Equals(DCNode other)
		{
			return ReferenceEquals(this, other);
		}
		#endregion
	}
}
