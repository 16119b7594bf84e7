/*
 * Shows a multi-line, multi-select machine picker field backed by a MachinesMultiListFormsControl
 * model. The base constructor inflates the machine layout through InitializeContainer; the
 * constructor then calls SetSource, which applies the model and runs BindModel to copy its display
 * text and its enabled and erasable state into the value row. Tapping the row registers the model
 * as FormsViewModel's current control and opens the universal machine select page. Every callback
 * handed to that page works by setting and reading context fields on the shared FormsViewModel
 * singleton, so what ContextAwareCollection returns depends on the context set last. A
 * multi-select result calls Save on the model, cancelling calls Cancel, and erasing clears it and
 * rebinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using System.Timers;


using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;


namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class MachinesListFormsControlView : FormControlBaseView
    {
        #region Fields

		MidaToFieldMultiSelectViewForms valueSection;

		MachinesMultiListFormsControl data;

		MidaToFrameLayout mainFrameLayout;

        #endregion

        #region Properties

        /// <summary>
        /// A singleton, so the collection context, search term and selected index written by the
        /// callbacks below are shared with every other user of FormsViewModel.Instance.
        /// </summary>
        FormsViewModel ViewModel => FormsViewModel.Instance;

		#endregion

		#region Life Cycle

		public MachinesListFormsControlView(Context context, MachinesMultiListFormsControl data) : base(context)
		{
			SetSource(data);
		}

		/// <summary>
		/// The id argument is ignored in favour of the machine layout. This runs during the base
		/// constructor, so data is still null here; the handlers wired below only touch data when
		/// clicked, after SetSource has run.
		/// </summary>
		protected override void InitializeContainer(int id)
		{
			base.InitializeContainer(Resource.Layout.MachineFormControl);

		    mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.mainFrameLayout);
			valueSection = FindViewById<MidaToFieldMultiSelectViewForms>(Resource.Id.valueSection);
			
			valueSection.IsMultiLine = true;
			valueSection.RowClicked += ValueSection_Click;
			valueSection.EraseClicked += ValueSectionOnEraseClicked;
		}

		/// <summary>
		/// Clears the model and then rebinds so the row immediately shows the emptied value and
		/// hint.
		/// </summary>
		private void ValueSectionOnEraseClicked(object sender, EventArgs eventArgs)
		{
			data.Clear();
			BindModel();
		}

		#endregion

		#region SectionClicked

		private void ValueSection_Click(object sender, System.EventArgs e)
		{
		    ViewModel.CurrentControl = data;

            // Passes the current machine's id, or -1 when none is set, as the preselected id.
            UniversalMachineSelectPage(data.Machine != null ? data.Machine.Id : -1, FormsCollectionContext.ControlMachines, NotificationType.Machines, SelectionMode.Multiple);
        }

		protected void UniversalMachineSelectPage(
			int id,
			FormsCollectionContext collectionContext = FormsCollectionContext.None,
			NotificationType notificationType = NotificationType.None,
			SelectionMode selectionMode = SelectionMode.Single)
		{
			// With None the view model's context is left as it is; this control always passes
			// ControlMachines.
			if (collectionContext != FormsCollectionContext.None)
			{
				this.ViewModel.CollectionContext = collectionContext;
				this.ViewModel.CurrentNotificationType = notificationType;
			}

			Action<int> resultCallback = (position) => { this.ViewModel.ContextAwareSelectedIndex = position; };

			// Setting the search term first means the collection read right after reflects that
			// term.
			SearchTermCallback searchTermCallback = (searchTerm) =>
			{
				this.ViewModel.ContextAwareSearchTerm = searchTerm;

				return this.ViewModel.ContextAwareCollection;
			};

			// A failed refresh shows an alert with the result's title and error but still returns
			// whatever collection the view model holds.
			RefreshCallback refreshCallback = async () =>
			{
				var result = await this.ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}

				return this.ViewModel.ContextAwareCollection;
			};

			// Restores both context fields each time machines are fetched, because the category
			// callbacks switch them to category values; without this, returning from the category
			// list would keep serving categories.
			var onGetmMachines = new MachineSelectPageParameters.FetchCollectionCallback(() =>
			{
				this.ViewModel.CurrentNotificationType = notificationType;
				this.ViewModel.CollectionContext = collectionContext;

				return this.ViewModel.ContextAwareCollection;
			});

			MachineSelectPageParameters.FetchCollectionCallback onGetmCategories = new MachineSelectPageParameters.FetchCollectionCallback(() =>
			{
				this.ViewModel.CurrentNotificationType = NotificationType.Machines;
				this.ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;

				return this.ViewModel.ContextAwareCollection;
			});

			// Reports -1 and a null name when no category is currently chosen.
			MachineSelectPageParameters.GetGategory getGategory = (() =>
			{
				return new MachineCategoryData { CategoryId = ViewModel.CurrentMachineCategory?.Id ?? -1, CategoryName = ViewModel.CurrentMachineCategory?.Name};
			});

			// Choosing a category stores its position and moves the view model into the category
			// context.
			Action<int> onCategoryCallCack = (position) =>
			{
				this.ViewModel.ContextAwareSelectedIndex = position;
				this.ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;
				this.ViewModel.CurrentNotificationType = NotificationType.MachineCategories;
			};

			SearchTermCallback categoryResultCallback = (searchTerm) =>
			{
				this.ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;
				this.ViewModel.ContextAwareSearchTerm = searchTerm;
				return this.ViewModel.ContextAwareCollection;
			};

			RefreshCallback categoryRefreshCallback = async () =>
			{
				var result = await this.ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}

				return this.ViewModel.ContextAwareCollection;
			};

			var param = new MachineSelectPageParameters
			{
				SelectedId = id,
				PushListener = this.ViewModel,
				SelectionMode = selectionMode,
				GetMachinesCallback = onGetmMachines,
				ResultCallback = resultCallback,
				SearchTermCallback = searchTermCallback,
				RefreshCallback = refreshCallback,
				CategoryCickedCallback = onGetmCategories,
				CategoryResultCallback = onCategoryCallCack,
				CategorySearchTermCallback = categoryResultCallback,
				CategoryRefreshCallback = categoryRefreshCallback,
				GetSelectedGategory = getGategory
			};

			// Multi-select hides the category browser and wires per-item selection, a final result
			// and cancellation.
			if (selectionMode == SelectionMode.Multiple)
			{
				param.ForceHideCategory = true;

				Action<int> selectCallback = (position) =>
				{
					this.ViewModel.ContextAwareSelectedIndex = position;
				};

				param.SelectCallback = selectCallback;

				// The list of selected positions is not used; the selection already recorded in
				// the model is committed by Save.
				Action<List<int>> multiReusltCallback = (items) =>
				{
                    data.Save();
				};

				param.MultiResultCallback = multiReusltCallback;

				// The force flag is ignored; every cancel reverts through the model's Cancel.
				Action<bool> cancelCallback = (force) =>
				{
                    data.Cancel();
				};

				param.CancelCallback = cancelCallback;
			}

			NavigationManager.ForwardToUniversalMachineSelectPage(param);
		}

		#endregion

		private void SetSource(MidaTo.Shared.Models.Forms.ControlsV2.MachinesMultiListFormsControl data)
        {
			SetModel(data);

			this.data = data;

			BindModel();
		}

		/// <summary>
		/// Called after SetSource and after every erase to sync the value row with the model.
		/// </summary>
		void BindModel()
		{
			valueSection.Value = data.DisplayMember;
			// The "Select" hint and the row's Enabled flag both depend on the form not being
			// submitted yet.
			valueSection.ValueHint = data.IsParentSubmitted ? System.String.Empty : LocalizationManager.Translate("Select");
			valueSection.Enabled = !data.IsParentSubmitted;
			valueSection.ValueColor = Resources.GetColor(Resource.Color.MidaTo_Black);
			// The erase button appears only while the form is open and the field is optional, so a
			// required selection cannot be emptied this way.
			valueSection.IsErasable = !data.IsParentSubmitted && !data.Required;
		}
    }
}
