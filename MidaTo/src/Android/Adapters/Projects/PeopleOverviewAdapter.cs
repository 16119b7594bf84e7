/*
 * View holders for a people list: PersonViewHolder caches a row's text views, layouts and check
 * icon, and forwards taps on the row body and on the selection frame as ItemClicked and
 * IconClicked with itself as sender. HeaderViewHolder holds a single title view.
 */
using System;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Controls;
using XamSvg;

namespace MidaTo.Android.Adapters.Projects
{
    public class PersonViewHolder : RecyclerView.ViewHolder
    {
        public readonly MidaToTextView NameTextView;
        public readonly MidaToTextView CompanyTextView;
        public readonly MidaToTextView TimeStampTextView;
        public readonly global::Android.Widget.LinearLayout PersonLinearLayout;
        public readonly global::Android.Widget.FrameLayout SelectedFrameLayout;

        public readonly SvgImageView CheckImageView;

        /// <summary>
        /// Runtime wrapper constructor: it finds no views and attaches no click handlers, so every
        /// field stays null.
        /// </summary>
        public PersonViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public PersonViewHolder(View itemView)
            : base(itemView)
        {
            NameTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
            CompanyTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.companyTextView);
            TimeStampTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.timestampTextView);
            PersonLinearLayout = itemView.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.personLinearLayout);
            SelectedFrameLayout = itemView.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.selectedFrameLayout);
            CheckImageView = itemView.FindViewById<SvgImageView>(Resource.Id.checkImageView);

            // The holder, not the tapped view, is passed so subscribers can read its position and
            // views.
            PersonLinearLayout.Click += (sender, args) =>
            {
                ItemClicked?.Invoke(this, args);
            };

            // Taps on the selection frame are reported separately from taps on the row body.
            SelectedFrameLayout.Click += (sender, eventArgs) => { IconClicked?.Invoke(this, eventArgs); };
        }

        public event Action<PersonViewHolder, EventArgs> ItemClicked;
        public event Action<PersonViewHolder, EventArgs> IconClicked;
    }

    public class HeaderViewHolder : RecyclerView.ViewHolder
    {
        public readonly MidaToTextView TitleTextView;

        public HeaderViewHolder(View itemView)
            : base(itemView)
        {
            // The header layout reuses the nameTextView id for its title.
            TitleTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
        }
    }
}
