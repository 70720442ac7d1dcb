// Part of the stand-in for the Android platform: the support library's RecyclerView, LinearLayoutManager and ItemTouchHelper.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
	/// <summary>Holds a row (a view holder) for every item of its adapter; its rows are its children.</summary>
	public class RecyclerView : ViewGroup
	{
		private Adapter _adapter;
		private readonly List<ViewHolder> _holders = new List<ViewHolder>();
		private bool _binding;
		private bool _bindAgain;

		public RecyclerView(Context context) : base(context)
		{
		}

		public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal IReadOnlyList<ViewHolder> Holders
		{
			get { return _holders; }
		}

		internal Android.Support.V7.Widget.Helper.ItemTouchHelper TouchHelper { get; set; }

		public void SetAdapter(Adapter adapter)
		{
			if (_adapter != null)
				_adapter.Attached.Remove(this);
			_adapter = adapter;
			_holders.Clear();
			RemoveAllViews();
			if (_adapter != null)
			{
				_adapter.Attached.Add(this);
				BindAll();
			}
		}

		/// <summary>Rows are laid out one under another whatever the layout manager.</summary>
		public void SetLayoutManager(LayoutManager layout)
		{
		}

		private void MoveHolder(int from, int to)
		{
			if (from < 0 || from >= _holders.Count || to < 0 || to >= _holders.Count)
				return;
			var holder = _holders[from];
			_holders.RemoveAt(from);
			_holders.Insert(to, holder);
			RemoveView(holder.ItemView);
			AddView(holder.ItemView, to);
		}

		/// <summary>Creates the missing rows and binds every row to its item.</summary>
		internal void BindAll()
		{
			if (_binding)
			{
				_bindAgain = true;
				return;
			}
			_binding = true;
			try
			{
				do
				{
					_bindAgain = false;
					int count = _adapter == null ? 0 : _adapter.ItemCount;
					// One holder is kept for every item, created up front and never recycled;
					// Android creates holders only for the rows on screen and reuses them as rows
					// scroll.
					for (int i = 0; i < count; i++)
					{
						if (i >= _holders.Count)
						{
							// View type 0 is always passed here; Android passes the adapter's
							// getItemViewType for the position.
							var created = _adapter.OnCreateViewHolder(this, 0);
							_holders.Add(created);
							AddView(created.ItemView);
						}
						_holders[i].Position = i;
						_adapter.OnBindViewHolder(_holders[i], i);
					}
					while (_holders.Count > count)
					{
						RemoveView(_holders[count].ItemView);
						_holders.RemoveAt(count);
					}
				}
				while (_bindAgain);
			}
			finally
			{
				_binding = false;
			}
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Attached = new List<RecyclerView>();

			public abstract int ItemCount { get; }

			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder(ViewHolder holder, int position);

			public void NotifyDataSetChanged()
			{
				// Rebinds every attached list at once; Android only requests a layout and rebinds
				// the rows during that later pass.
				Rebind();
			}

			/// <summary>The row's holder follows its item, as on a device.</summary>
			public void NotifyItemMoved(int fromPosition, int toPosition)
			{
				foreach (var recyclerView in Attached)
					recyclerView.MoveHolder(fromPosition, toPosition);
				Rebind();
			}

			private void Rebind()
			{
				foreach (var recyclerView in Attached.ToArray())
					recyclerView.BindAll();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder(View itemView)
			{
				ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
			}

			public View ItemView { get; }

			internal int Position { get; set; } = -1;

			public int AdapterPosition
			{
				get { return Position; }
			}
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public LinearLayoutManager(Context context)
		{
		}
	}
}

namespace Android.Support.V7.Widget.Helper
{
	/// <summary>Lets a user (Host.Drag) drag a row onto another through the attached callback.</summary>
	public class ItemTouchHelper : Java.Lang.Object
	{
		public const int Up = 1;
		public const int Down = 2;
		public const int Left = 4;
		public const int Right = 8;
		public const int ActionStateIdle = 0;
		public const int ActionStateSwipe = 1;
		public const int ActionStateDrag = 2;

		public ItemTouchHelper(Callback callback)
		{
			TheCallback = callback;
		}

		internal Callback TheCallback { get; }

		public void AttachToRecyclerView(RecyclerView recyclerView)
		{
			// A null list is ignored here; Android detaches the helper from the list it was
			// attached to.
			if (recyclerView != null)
				recyclerView.TouchHelper = this;
		}

		public abstract class Callback : Java.Lang.Object
		{
			public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

			public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

			public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

			public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
			{
			}

			public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
			{
			}

			public static int MakeMovementFlags(int dragFlags, int swipeFlags)
			{
				return ((swipeFlags | dragFlags) << (ActionStateIdle * 8)) | (swipeFlags << (ActionStateSwipe * 8)) | (dragFlags << (ActionStateDrag * 8));
			}
		}
	}
}
