// Part of the stand-in for the Android platform: adapters and adapter views (BaseAdapter, ListView, Spinner).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}
	}
}

namespace Android.Widget
{
	public interface IAdapter
	{
		int Count { get; }

		Java.Lang.Object GetItem(int position);

		long GetItemId(int position);

		View GetView(int position, View convertView, ViewGroup parent);

		void RegisterDataSetObserver(DataSetObserver observer);

		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent);
		}

		public virtual void NotifyDataSetChanged()
		{
			foreach (var observer in _observers.ToArray())
				observer.OnChanged();
		}

		public virtual void RegisterDataSetObserver(DataSetObserver observer)
		{
			_observers.Add(observer);
		}

		public virtual void UnregisterDataSetObserver(DataSetObserver observer)
		{
			_observers.Remove(observer);
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public abstract class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;

		protected AdapterView(Context context) : base(context)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public interface IOnItemClickListener
		{
			void OnItemClick(AdapterView parent, View view, int position, long id);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}

		public IOnItemClickListener OnItemClickListener { get; set; }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public int SelectedItemPosition { get; internal set; } = InvalidPosition;

		internal abstract IAdapter RawAdapter { get; }

		public bool PerformItemClick(View view, int position, long id)
		{
			bool handled = false;
			if (OnItemClickListener != null)
			{
				OnItemClickListener.OnItemClick(this, view, position, id);
				handled = true;
			}
			if (ItemClick != null)
			{
				ItemClick(this, new ItemClickEventArgs(this, view, position, id));
				handled = true;
			}
			return handled;
		}

		internal void RaiseItemSelected(View view, int position)
		{
			long id = RawAdapter != null && position >= 0 ? RawAdapter.GetItemId(position) : InvalidPosition;
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
		}

		internal sealed class Observer : DataSetObserver
		{
			private readonly Action _changed;

			public Observer(Action changed)
			{
				_changed = changed;
			}

			public override void OnChanged()
			{
				_changed();
			}
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public abstract T Adapter { get; set; }

		internal override IAdapter RawAdapter
		{
			get { return Adapter; }
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context)
		{
		}

		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	/// <summary>Creates a row for every item through the adapter's GetView, and again whenever the adapter's data changes.</summary>
	public class ListView : AbsListView
	{
		private IListAdapter _adapter;
		private DataSetObserver _observer;

		public ListView(Context context) : base(context)
		{
		}

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public override IListAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter != null && _observer != null)
					_adapter.UnregisterDataSetObserver(_observer);
				_adapter = value;
				if (_adapter != null)
				{
					_observer = new Observer(CreateRows);
					_adapter.RegisterDataSetObserver(_observer);
				}
				CreateRows();
			}
		}

		/// <summary>
		/// Every item gets a row, each built by GetView with a null convertView. On Android a
		/// ListView builds only the rows that fit on screen and passes recycled rows back as
		/// convertView.
		/// </summary>
		private void CreateRows()
		{
			RemoveAllViews();
			if (_adapter == null)
				return;
			int count = _adapter.Count;
			for (int i = 0; i < count; i++)
				AddView(_adapter.GetView(i, null, this));
		}
	}

	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		private ISpinnerAdapter _adapter;
		private DataSetObserver _observer;

		protected AbsSpinner(Context context) : base(context)
		{
		}

		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public override ISpinnerAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter != null && _observer != null)
					_adapter.UnregisterDataSetObserver(_observer);
				_adapter = value;
				if (_adapter != null)
				{
					_observer = new Observer(ShowSelection);
					_adapter.RegisterDataSetObserver(_observer);
				}
				// A new adapter selects position 0, or none when it is empty, without raising
				// ItemSelected. On Android the listener hears the initial selection after the
				// first layout.
				SelectedItemPosition = _adapter != null && _adapter.Count > 0 ? 0 : InvalidPosition;
				ShowSelection();
			}
		}

		public View SelectedView
		{
			get { return GetChildAt(0); }
		}

		/// <summary>
		/// The animate flag is ignored here; Android may animate the change.
		/// </summary>
		public void SetSelection(int position, bool animate)
		{
			SetSelection(position);
		}

		/// <summary>Selects the item; ItemSelected is raised when the selection changes, as when a user picks an item.</summary>
		public void SetSelection(int position)
		{
			if (_adapter == null || position < 0 || position >= _adapter.Count)
				return;
			bool changed = position != SelectedItemPosition;
			SelectedItemPosition = position;
			ShowSelection();
			if (changed)
				RaiseItemSelected(SelectedView, position);
		}

		/// <summary>
		/// Only the selected item's view is built, through GetView. This stub opens no drop-down,
		/// so GetDropDownView is never called here.
		/// </summary>
		private void ShowSelection()
		{
			RemoveAllViews();
			if (_adapter == null)
				return;
			if (SelectedItemPosition >= _adapter.Count)
				SelectedItemPosition = _adapter.Count - 1;
			if (SelectedItemPosition < 0 && _adapter.Count > 0)
				SelectedItemPosition = 0;
			if (SelectedItemPosition >= 0)
				AddView(_adapter.GetView(SelectedItemPosition, null, this));
		}
	}

	public class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context)
		{
		}

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override bool ClickableByDefault
		{
			get { return true; }
		}
	}
}
