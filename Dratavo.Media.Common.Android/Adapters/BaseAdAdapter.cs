using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace Dratavo.Media.Common.Android.Adapters
{
	/// <summary>
	/// A list adapter whose subclasses deal with data rows only, through the Data* members. Ad rows
	/// are not rebuilt, so every adapter position is the data position.
	/// </summary>
	public abstract class BaseAdAdapter<T> : RecyclerView.Adapter
	{
		protected BaseAdAdapter(Context context)
		{
			Context = context;
		}

		protected Context Context { get; }

		public List<T> Items { get; } = new List<T>();

		public virtual int DataItemCount => Items.Count;

		public override int ItemCount => DataItemCount;

		/// <summary>Replaces the items with the given ones (none for null) and rebinds the list.</summary>
		public void Refresh(IEnumerable<T> items)
		{
			Items.Clear();
			if (items != null)
			{
				Items.AddRange(items);
			}

			NotifyDataSetChanged();
		}

		public int GetDataPosition(int position)
		{
			return position;
		}

		public abstract int GetDataItemViewType(int position);

		public abstract void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position);

		public abstract RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType);

		public override int GetItemViewType(int position)
		{
			return GetDataItemViewType(GetDataPosition(position));
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			OnBindDataViewHolder(holder, GetDataPosition(position));
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			return OnCreateDataViewHolder(parent, viewType);
		}
	}
}
