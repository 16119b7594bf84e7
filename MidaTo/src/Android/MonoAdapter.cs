/*
 * Serves as a list adapter base class over an IList<T>. Every mutator changes the list and then
 * calls NotifyDataSetChanged, so attached views rebind. Since NotifyDataSetChanged refreshes
 * views, these mutators belong on the UI thread. Item ids are positions, which matches
 * HasStableIds returning false.
 */
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;
using System.Collections.Generic;
using Vector.Xamarin;

namespace MidaTo.Android
{
	public abstract class MonoAdapter<T> : BaseAdapter<T>
	{
		protected LayoutInflater inflater;
		protected Context context;
		protected int resourceId;
		/// <summary>
		/// This is the caller's list when one is passed in, not a copy. Changing it directly skips
		/// the notification.
		/// </summary>
		public IList<T> objects;

		/// <summary>
		/// Leaves resourceId at 0. Only the three-argument constructor sets it.
		/// </summary>
		public MonoAdapter(Context context) {
			inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			this.context = context;
			objects = new List<T>();
		}

		public MonoAdapter(Context context, IList<T> objects)
		{
			inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			this.context = context;
			this.objects = objects;
		}

		public MonoAdapter(Context context, int resourceId, IList<T> objects) {
			inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			this.context = context;
			this.resourceId = resourceId;
			this.objects = objects;
		}

		public virtual void Add(T item) {
			objects.Add(item);
			NotifyDataSetChanged();
		}

		public virtual void AddAll(IList<T> collection)
		{
			// Adds every item first and notifies once, rather than once per item.
			foreach (var item in collection) {
				objects.Add(item);
			}
			NotifyDataSetChanged();
		}

		public virtual void Insert(int index, T item)
		{
			objects.Insert(index, item);
			NotifyDataSetChanged();
		}

		public virtual void Remove(T item)
		{
			objects.Remove(item);
			NotifyDataSetChanged();
		}

		public virtual void RemoveAt(int index)
		{
			objects.RemoveAt(index);
			NotifyDataSetChanged();
		}

		public virtual void Clear()
		{
			objects.Clear();
			NotifyDataSetChanged();
		}

		public virtual void UpdateAll(IList<T> collection)
		{
			// Swaps in the caller's list by reference, so later Add and Remove calls change that
			// list.
			objects = collection;
			NotifyDataSetChanged();
		}

		public override int Count
		{
			get
			{
				return objects.Count;
			}
		}

		public T GetItem(int position)
		{
			return objects[position];
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override T this[int index] {
			get {
				return objects[index];
			}
		}

		public override bool HasStableIds
		{
			get
			{
				return false;
			}
		}
	}
}
