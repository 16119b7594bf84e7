/*
 * Dialog that asks the user for a server value whose meaning depends on EndPointType. Initialize
 * inflates the layout, sets the field hint by type and wires the OK button. The OK handler checks
 * the field, builds Server and closes with OK. ShowDialog hosts the content in a full-screen
 * transparent PopupDialog, where back closes with Cancel. Callers read Server and EndPointType
 * after the dialog closes.
 */
using System;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Dialogs;
using MidaTo.Shared;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Controls
{
	public class ServerDialog : DialogBase
	{
		MidaToFieldSingleLineEditView serverSection;
		MidaToButton okButton;

		EndPointType endPointType;
		public string Server { get { return server; } }
		public EndPointType EndPointType { get { return endPointType; } }

		private int position;
		private string server;

		/// <summary>
		/// The type must be stored before Initialize runs, because Initialize reads endPointType to
		/// pick the hint.
		/// </summary>
		public ServerDialog(Context context, int position, EndPointType type) : base(context)
		{
			this.endPointType = type;
			this.position = position;
			Initialize();
		}

		protected override void Initialize()
		{
			base.Initialize();

			var v = inflater.Inflate(Resource.Layout.ServerDialog, null);

			serverSection = v.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.serverSection);
			// Only Custom and Story get a translated hint; other types keep the layout's default.
			if(endPointType == EndPointType.Custom || endPointType == EndPointType.Story)
            {
                if (endPointType == EndPointType.Story)
                    serverSection.ValueHint = LocalizationManager.Translate("Story");
                else
                    serverSection.ValueHint = LocalizationManager.Translate("Server");
            }

            okButton = v.FindViewById<MidaToButton>(Resource.Id.okButton);
			okButton.Text = LocalizationManager.Translate("Ok");
			content.AddView(v);

			Title = "Server Change";
			okButton.Click += OkButton_Click;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Cleared first, so an empty field or a Predifined type leaves Server null.
			server = null;
			// An empty field flashes the field's alarm and keeps the dialog open.
			if (string.IsNullOrEmpty(this.serverSection.Value))
			{
				serverSection.Alarm();
				return;
			}

			switch (endPointType)
			{
				case EndPointType.Custom:
					// Custom uses the typed text as the server exactly as entered.
					server = serverSection.Value;
					break;
				// Story does not use the text as is; it inserts it as the middle part of a fixed
				// https host name.
				case EndPointType.Story:
					server = $"https://story-{serverSection.Value}-api.example";
					break;
				// Predifined closes with OK while Server stays null.
				case EndPointType.Predifined:
					break;
				default:
					break;
			}
			Close(DialogResult.OK);
		}

        /// <summary>
        /// Each call creates a new PopupDialog with no title bar, a match-parent window and a
        /// transparent background, so only the inflated layout is visible.
        /// </summary>
        public override void ShowDialog(View parent = null, int resourceId = -1)
        {
            dlg = new PopupDialog(context);
            dlg.BackPressed += Dlg_BackPressed;
            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dlg.SetContentView(ContentView);
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            dlg.Show();

        }

        /// <summary>
        /// Pressing back is treated as cancelling the dialog.
        /// </summary>
        private void Dlg_BackPressed()
        {
            this.Close(DialogResult.Cancel);
        }
    }
}
