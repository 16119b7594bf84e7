using Newtonsoft.Json;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MidaTo.Shared.Models.Goods
{
	/// <summary>
	/// Base item for editing orders and projects
	/// </summary>
	public abstract class GoodsItemBase : BindableBase
	{
		/// <summary>
		/// Handlers receive a ref flag that is true when the content now differs from the backup;
		/// Track raises this event only while SuppresTrackEvent is false.
		/// </summary>
		public event OnEditStateChanged EditStateChanged;

		protected bool changed;
		protected bool suppressTrackEvent = false;

		/// <summary>
		/// Backup item used for comparisons
		/// </summary>
		protected GoodsItemBase _backup;

		public GoodsItemBase()
		{
			commodity = new ObservableList<GoodsItem>();
			commodityBackup = new ObservableList<GoodsItem>();
			images = new ObservableList<ImageMetaData>();
			imagesBackup = new ObservableList<ImageMetaData>();
			signature = new Signature();
		}

		protected int id;
		/// <summary>
		/// Id (static)
		/// </summary>
		public int Id
		{
			get { return id; }
			set
			{
				SetProperty(ref id, value, "Id");
			}
		}

		/// <summary>
		/// Item has already been signed (static)
		/// </summary>
		public bool IsSigned { get; set; }

		/// <summary>
		/// Has already been saved with a picture (static)
		/// </summary>
		public bool HasPictures { get; set; }

		protected DateTime date;
		/// <summary>
		/// Creation date
		/// </summary>
		public virtual DateTime Date
		{
			get { return date; }
			set
			{
				SetProperty(ref date, value, "Date");

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// double.MinValue marks an amount that has not been entered yet.
		/// </summary>
		protected double amount = double.MinValue;
		/// <summary>
		/// Amount
		/// </summary>
		[Descriptor(TypeDescriptor.Enter)]
		public double Amount
		{
			get { return amount; }
			set
			{
				SetProperty(ref amount, value, "Amount");


				// if the "Amount" property changes from the outside, we must also change the "Amount" property of the item
				// if the mode is either "EditConsumption" or "Consumption" and a product was manually selected
				if (Mode == GoodsMode.EditConsumptionMode || Mode == GoodsMode.ConsumptionMode)
				{
					// Only a saved item (id above zero) holding exactly one product mirrors Amount
					// into that product; with zero or several products the list is left alone.
					if (id > 0 && commodity != null && commodity.Count == 1)
					{
						// we can only change the "Amount" of edited consumptions
						commodity[0].Amount = amount;
					}
				}

				// Every tracked setter compares against the backup after storing the value, so
				// Equals sees the new state.
				bool equal = Equals();

				Track(ref equal);
			}
		}

		protected ProjectBase project;
		/// <summary>
		/// Sets the current project. Only for internal use (dynamic)
		/// </summary>
		[JsonIgnore]
		[Descriptor(TypeDescriptor.Select)]
		public virtual ProjectBase Project
		{
			get { return project; }
			set
			{
				SetProperty(ref project, value, "Project");

				bool equal = Equals();

				Track(ref equal);
			}
		}

		protected ProjectInner projectInner;
		/// <summary>
		/// Stores the project to be sent to the server (static)
		/// </summary>
		[JsonProperty("Project")]
		public virtual ProjectInner ProjectInner
		{
			get { return projectInner; }
			set
			{
				// Raises the change under the name "Project", so bindings on Project refresh when
				// the server-side form is set.
				SetProperty(ref projectInner, value, "Project");
				if (projectInner == null)
				{
					// Clearing the field directly skips the Project setter, so no extra change
					// notification or Track call runs for the null case.
					project = null;
				}
				else
				{
					if (value.IsOrder)
					{
						// Orders are shown with a leading asterisk, e.g. name "North" becomes
						// "*North".
						Project = new Order
						{
							Id = value.Id,
							Name = string.Format("*{0}", value.Name)
						};
					}
					else
					{
						Project = new Models.Projects.Project
						{
							Id = value.Id,
							Name = value.Name,
							HasSubProjects = value.HasSubprojects ?? false
						};
					}
				}

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name { get; set; }

		protected SubProject subProject;
		/// <summary>
		/// Sets the current sub-project
		/// </summary>
		[Descriptor(TypeDescriptor.Select)]
		public SubProject SubProject
		{
			get { return subProject; }
			set
			{
				SetProperty(ref subProject, value, "SubProject");

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// Id of the current project, 0 when none is set (dynamic)
		/// </summary>
		[JsonIgnore]
		public int ProjectId => project != null ? project.Id : 0;

		/// <summary>
		/// Id of the current sub-project, 0 when none is set (dynamic)
		/// </summary>
		[JsonIgnore]
		public int SubprojectId => subProject != null ? subProject.Id : 0;

		/// <summary>
		/// Id of the current product, 0 when none is set (dynamic)
		/// </summary>
		[JsonIgnore]
		public int GoodsId => Product != null ? Product.Id : 0;

		/// <summary>
		/// Id of the current product's category, 0 when none is set (dynamic)
		/// </summary>
		[JsonIgnore]
		public int GoodsCategoryId => Product != null && Product.Category != null ? Product.Category.Id : 0;

		/// <summary>
		/// Id of the trailer; only a transportation has one, so 0 here (dynamic)
		/// </summary>
		[JsonIgnore]
		public virtual int TrailerId => 0;

		/// <summary>
		/// inernally used to check if a recorded project is currently being edited
		/// </summary>
		protected bool isTracking;
		/// <summary>
		/// Is currently being edited (dynamic)
		/// </summary>
		public bool IsTracking
		{
			get { return isTracking; }
			set
			{
				SetProperty(ref isTracking, value, "IsTracking");
			}
		}

		/// <summary>
		/// Sets whether this item will display a subproject
		/// </summary>
		[JsonIgnore]
		public bool ShowSubProject { get; internal set; }

		/// <summary>
		/// Sets whether a subproject has to be selected
		/// </summary>
		[JsonIgnore]
		public bool MandatorySubProjectSelection { get; internal set; }

		protected Signature signature;
		/// <summary>
		/// Signature (dynamic)
		/// </summary>
		public virtual Signature Signature
		{
			get
			{
				return signature;
			}
			set
			{
				if (value == null && Debugger.IsAttached)
				{
					Debugger.Break();
				}

				SetProperty(ref signature, value, "Signature");

				// IsReady follows IsFilled each time a signature is assigned; a null signature
				// leaves nothing to update.
				bool isSignatureReady = signature != null && signature.IsFilled;
				if (signature != null)
				{
					signature.IsReady = isSignatureReady;
				}

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// Single product (transport)
		/// </summary>
		protected ObservableList<GoodsItem> commodity;
		public ObservableList<GoodsItem> Commodity
		{
			get { return commodity; }
			set
			{
				SetProperty(ref commodity, value, "Commodity");

				// In production mode a single-entry list also sets Product through the field,
				// which avoids the Product setter rebuilding Commodity again.
				if (Mode == GoodsMode.ProductionMode && commodity != null && commodity.Count == 1)
				{
					product = commodity[0];
					OnPropertyChanged("Product");
				}

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// Backup of last saved state of Commodity (dynamic)
		/// </summary>
		protected ObservableList<GoodsItem> commodityBackup;
		public ObservableList<GoodsItem> CommodityBackup
		{
			get { return commodityBackup; }
			private set { commodityBackup = value; }
		}

		/// <summary>
		/// Show the FAB for adding new goods
		/// </summary>
		[JsonIgnore]
		public bool ShowAddCommodity
		{
			get
			{
				// No list means no FAB; an empty list shows it, since no item is unfilled.
				if (commodity == null)
				{
					return false;
				}
				foreach (GoodsItem gi in commodity)
				{
					if (!gi.IsFilled)
					{
						return false;
					}
				}
				return true;
			}
		}

		protected GoodsItem product;
		/// <summary>
		/// Single product (finance)
		/// </summary>
		public GoodsItem Product
		{
			get { return product; }
			set
			{
				SetProperty(ref product, value, "Product");

				if (product != null)
				{
					// Wraps the product in a fresh one-item list so Commodity's setter keeps both
					// views in step.
					Commodity = new ObservableList<GoodsItem>() { product };
				}
				else
				{
					// Commodity must not be null here, or Clear throws.
					Commodity.Clear();
				}

				bool equal = Equals();

				Track(ref equal);
			}
		}

		/// <summary>
		/// User comment
		/// </summary>
		protected string comment;
		public string Comment
		{
			get { return comment; }
			set
			{
				SetProperty(ref comment, value, "Comment");

				bool equal = Equals();

				Track(ref equal);
			}
		}

		protected ObservableList<ImageMetaData> images;
		/// <summary>
		/// Images (dynamic)
		/// </summary>
		[JsonIgnore]
		public ObservableList<ImageMetaData> Images
		{
			get { return images; }
			set
			{
				SetProperty(ref images, value, "Images");
			}
		}

		protected ObservableList<ImageMetaData> imagesBackup;
		/// <summary>
		/// Backup of the images (dynamic)
		/// </summary>
		[JsonIgnore]
		public ObservableList<ImageMetaData> ImagesBackup
		{
			get { return imagesBackup; }
			set
			{
				SetProperty(ref imagesBackup, value, "ImagesBackup");
			}
		}

		/// <summary>
		/// Item was registered offline
		/// </summary>
		public bool Offline { get; set; }

		/// <summary>
		/// Date of the offline registration
		/// </summary>
		public DateTime OfflineRegisteredDate { get; set; }

		/// <summary>
		/// Indicates whether this goods item has been changed. Used to decide, if the (old) FAB must be hidden. (dynamic)
		/// </summary>
		[JsonIgnore]
		public bool Changed
		{
			get { return changed; }
			set
			{
				SetProperty(ref changed, value, "Changed");
			}
		}

		/// <summary>
		/// Item is in edit mode (dynamic)
		/// </summary>
		[JsonIgnore]
		public bool IsEditing { get; set; }

		/// <summary>
		/// Supresses all Track events if set to true
		/// </summary>
		[JsonIgnore]
		public bool SuppresTrackEvent
		{
			get
			{
				return suppressTrackEvent;
			}
			set
			{
				suppressTrackEvent = value;
			}
		}

		/// <summary>
		/// Checks content for changes
		/// </summary>
		public virtual void Track(ref bool unchanged)
		{
			// The parameter is true when contents equal the backup, so Changed is its negation.
			Changed = !unchanged;

			var handler = EditStateChanged;
			if (handler != null)
			{
				if (!suppressTrackEvent)
				{
					// The event receives true when the item differs from the backup.
					bool edited = !unchanged;

					handler(ref edited);
				}
			}
		}

		/// <summary>
		/// Checks if the objects contents are equal (except date)
		/// </summary>
		public abstract bool Equals();

		public virtual void ClearEvents()
		{
			if (EditStateChanged != null)
			{
				EditStateChanged = null;
			}
		}

		public virtual bool EqualsImages()
		{
			bool equal = true;

			// Counts are compared against imagesBackup and _backup.images, and the element checks
			// read _backup.images, so _backup must be set.
			if (images.Count != imagesBackup.Count || images.Count != _backup.images.Count)
			{
				equal = false;
			}
			else
			{
				// Both lists are sorted in place so equal sets line up by position; this reorders
				// the live lists as a side effect.
				images.Sort(new ImageMetaDataComparer());
				_backup.images.Sort(new ImageMetaDataComparer());

				// check for attribute equality
				for (int i = 0; i < images.Count; i++)
				{
					if (images[i].Status != _backup.images[i].Status)
					{
						equal = false;
						break;
					}
				}

				// check for url equality
				for (int i = 0; i < images.Count; i++)
				{
					// Url comparison ignores case.
					if (String.Compare(images[i].Url, _backup.images[i].Url, true) != 0)
					{
						equal = false;
					}
				}
			}

			return equal;
		}

		/// <summary>
		/// Same check as EqualsImages but against this item's own imagesBackup, so no _backup is
		/// needed.
		/// </summary>
		public bool EqualsImagesLocal()
		{
			bool equal = true;

			if (images.Count != imagesBackup.Count)
			{
				equal = false;
				return equal;
			}

			images.Sort(new ImageMetaDataComparer());
			// Sorts the backup list in place as well, so both lists are compared in the same
			// order.
			imagesBackup.Sort(new ImageMetaDataComparer());

			// check for status especially the unstored (= 0) flag which indicates the terminal's camera
			// check for attribute equality
			for (int i = 0; i < images.Count; i++)
			{
				if (images[i].Status != imagesBackup[i].Status)
				{
					equal = false;
					break;
				}
			}

			// check for url equality
			for (int i = 0; i < images.Count; i++)
			{
				if (String.Compare(images[i].Url, imagesBackup[i].Url, true) != 0)
				{
					equal = false;
				}
			}

			return equal;
		}

		/// <summary>
		/// Checks if the signature item is equal
		/// </summary>
		/// <returns></returns>
		public virtual bool EqualsSignature()
		{
			// Requires _backup to be set; a null _backup throws here.
			if (signature == null && _backup.signature != null)
			{
				return false;
			}
			else if (signature != null && _backup.signature == null)
			{
				return false;
			}
			else if (signature != null && _backup.signature != null)
			{
				// Email is compared ignoring case, Name case-sensitively.
				if (String.Compare(signature.Email, _backup.signature.Email, true) != 0 ||
					String.Compare(signature.Name, _backup.signature.Name, false) != 0)
				{
					return false;
				}
			}
			return true;
		}

		public virtual GoodsMode Mode { get; }

		[JsonIgnore]
		public virtual string AlternativeId { get; set; }

		[JsonIgnore]
		public virtual bool LogicAttributeIsSelected { get; set; }

		/// <summary>
		/// Clones this object. Defined in derived classes
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			return null;
		}

		/// <summary>
		/// Manual property changed event (can't use the attribute, because of the XamlC compiler)
		/// </summary>
		/// <param name="propertyName"></param>
		public void RaisePropertyChanged(string propertyName)
		{
			OnPropertyChanged(propertyName);
		}

		public int CompareTo(INamed other)
		{
			return id.CompareTo(other.Id);
		}

		/// <summary>
		/// Backup all goods (dynamic)
		/// </summary>
		public virtual void SetBackup(ref GoodsItemBase backup)
		{
			// Stores a reference, not a copy, so later edits to the passed object change the
			// comparison baseline.
			_backup = backup;
		}

		/// <summary>
		/// Backs up the current state of Commodity to CommodityBackup
		/// </summary>
		public void BackupGoods()
		{
			commodityBackup.Clear();

			for (int i = 0; i < commodity.Count; i++)
			{
				// Copies each product so later edits to Commodity do not alter the backup.
				var bu = new GoodsItem
				{
					Id = commodity[i].Id,
					Unit = commodity[i].Unit,
					Name = commodity[i].NameWithoutUnit,
					Amount = (commodity.Count == 1 && Id > 0) ? Amount : commodity[i].Amount,
					Category = new GoodsCategory
					{
						Id = commodity[i].Category.Id,
						Name = commodity[i].Category.Name,
					}
				};
				commodityBackup.Add(bu);
			}
		}

		/// <summary>
		/// Restores the contents of Commodity from CommodityBackup
		/// </summary>
		public void RestoreGoodsBackup()
		{
			commodity.Clear();

			for (int i = 0; i < commodityBackup.Count; i++)
			{
				// Restored entries are marked saved and renumbered from 1, e.g. the second gets
				// LocalIndex 2.
				var gi = new GoodsItem
				{
					Id = commodityBackup[i].Id,
					Unit = commodityBackup[i].Unit,
					Name = commodityBackup[i].NameWithoutUnit,
					Amount = commodityBackup[i].Amount,
					Unsaved = false,
					LocalName = ViewModelBase.StringService.Product + string.Format(" {0}", i + 1),
					LocalIndex = i + 1,
					Category = new GoodsCategory
					{
						Id = commodityBackup[i].Category.Id,
						Name = commodityBackup[i].Category.Name,
					}
				};

				commodity.Add(gi);
			}
		}

		/// <summary>
		/// Restores the local products indices (only for multi-product projects)
		/// </summary>
		public void UpdateCommodityIndices()
		{
			if (commodity != null && commodity.Count > 0)
			{
				for (int i = 0; i < commodity.Count; i++)
				{
					// Renumbers from 1 in list order so local names stay consecutive after
					// removals.
					commodity[i].LocalName = ViewModelBase.StringService.Product + string.Format(" {0}", i + 1);
					commodity[i].LocalIndex = i + 1;
				}
			}
		}

		/// <summary>
		/// Checks in Commodity agains CommodityBackup if all goods are the same (dynamic)
		/// </summary>
		/// <returns></returns>
		public bool EqualsComodity()
		{
			bool equal = true;

			// Sorting copies by Id keeps the live lists in their display order while comparing
			// independent of order.
			if (commodity.Count.Equals(commodityBackup.Count))
			{
				var comSort = new List<GoodsItem>(commodity);
				var backSort = new List<GoodsItem>(commodityBackup);

				comSort.Sort(delegate(GoodsItem x, GoodsItem y)
				{
					return x.Id.CompareTo(y.Id);
				});

				backSort.Sort(delegate(GoodsItem x, GoodsItem y)
				{
					return x.Id.CompareTo(y.Id);
				});

				for (int i = 0; i < comSort.Count; i++)
				{
					if (!comSort[i].Equals(backSort[i]))
					{
						equal = false;
						break;
					}
				}

				comSort.Clear();
				backSort.Clear();
				comSort = null;
				backSort = null;
			}
			else
			{
				equal = false;
			}

			return equal;
		}

		/// <summary>
		/// Restores images for manual backup/restore
		/// </summary>
		public void RestoreImagesBackup()
		{
			images.Clear();

			for (int i = 0; i < imagesBackup.Count; i++)
			{
				// Copies references, so the restored images are the same objects as the backup
				// entries.
				images.Add(imagesBackup[i]);
			}
		}

		/// <summary>
		/// Backs up images for manual backup/restore
		/// </summary>
		public void BackupImages()
		{
			imagesBackup.Clear();

			for (int i = 0; i < images.Count; i++)
			{
				// Copies references, so the images list and the backup share the same image
				// objects.
				imagesBackup.Add(images[i]);
			}
		}
	}
}
