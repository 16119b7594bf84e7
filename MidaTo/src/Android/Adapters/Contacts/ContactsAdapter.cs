/*
 * Shows contacts in a RecyclerView. Each row gets the name, a translated role and, when the
 * contact has a profile image reference, a circle-cropped picture loaded through Glide. Row clicks
 * are turned back into adapter positions through the RecyclerView passed to the constructor and
 * raised through ItemClick. UpdateAll swaps the whole list and rebinds every row.
 */
using global::Android.Content;
using AndroidX.RecyclerView.Widget;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using MidaTo.Shared.Models.Contacts;
using System;
using System.Collections.Generic;
using XamSvg;

namespace MidaTo.Android.Adapters.Contacts
{
    public class ContactsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Reuses the event-args type from MachinesOverviewAdapter to carry the clicked position.
        /// </summary>
        public event EventHandler<MachinesOverviewAdapter.AdapterItemClickEventArgs> ItemClick;

        IList<Contact> items;
        Context context;
        RecyclerView recyclerView;
        public IList<Contact> Source => this.items;
        public override int ItemCount => items.Count;

        public ContactsAdapter(Context context, IList<Contact> source, RecyclerView recyclerView)
        {
            this.items = source;
            this.context = context;
            this.recyclerView = recyclerView;
        }

        public void UpdateAll(IList<Contact> items)
        {
            // The list reference is replaced, not copied, so later changes to the caller's list
            // are seen on the next bind.
            this.items = items;
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Source[position];
            var view = (ContactHolder)holder;
            view.NameTextView.Text = item.Name;
            view.RoleTextView.Text = LocalizationManager.Translate(item.RoleDisplayKey);

            // Whitespace-only image values count as missing, and the image view is then set to
            // Gone so the row collapses.
            if (!string.IsNullOrWhiteSpace(item.ProfileImage))
            {
                view.ProfilePictureImageView.Visibility = ViewStates.Visible;
                Glide.With(this.context).Load(item.ProfileImage).Apply(RequestOptions.CircleCropTransform()).Into(view.ProfilePictureImageView);
            }
            else
            {
                view.ProfilePictureImageView.Visibility = ViewStates.Gone;
            }

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_contact, parent, false);
            // The handler is attached once per created view rather than on each bind, so recycling
            // does not stack handlers.
            view.Click += View_Click;

            return new ContactHolder(view);
        }

        void View_Click(object sender, EventArgs e)
        {
            // GetChildAdapterPosition gives RecyclerView.NoPosition (-1) for a view with no
            // current adapter position, and that value is passed on unchanged.
            OnItemClick(recyclerView.GetChildAdapterPosition((View)sender));
        }

        void OnItemClick(int position)
        {
            ItemClick?.Invoke(this, new MachinesOverviewAdapter.AdapterItemClickEventArgs(position));
        }
    }

    public class ContactHolder : RecyclerView.ViewHolder
    {
        public MidaToTextView NameTextView { get; }
        public MidaToTextView RoleTextView { get; }

        public ImageView ProfilePictureImageView { get; }
        public SvgImageView ProfilePictureImageViewStub { get; }

        public ContactHolder(View view) : base(view)
        {
            NameTextView = view.FindViewById<MidaToTextView>(Resource.Id.textViewName);
            RoleTextView = view.FindViewById<MidaToTextView>(Resource.Id.textViewRole);

            ProfilePictureImageView = view.FindViewById<ImageView>(Resource.Id.imageProfile);
            ProfilePictureImageViewStub = view.FindViewById<SvgImageView>(Resource.Id.imageSvgStub);
        }
    }
}
