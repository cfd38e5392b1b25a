// Stand-in for VCL.NET's Menus, ActnList and the ComCtrls/ExtCtrls controls of the columns editor form (TListView, TToolBar, TToolButton, TSplitter, TPanel).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl.Units;

namespace Borland.Vcl
{
	// ---- actions ----

	public partial class TBasicAction : TComponent
	{
		public TBasicAction() : this(null) { }
		public TBasicAction(Component AOwner) : base(AOwner) { }

		public TNotifyEvent OnExecute { get; set; }
		public TNotifyEvent OnUpdate { get; set; }
		// The menu item or button that ran the action last.
		public Component ActionComponent { get; set; }

		// A target-aware action (a dataset action, say) says which targets it works on.
		public virtual bool HandlesTarget(object Target) => false;
		public virtual void ExecuteTarget(object Target) { }
		public virtual void UpdateTarget(object Target) { }

		// OnExecute, else the focused control's ExecuteAction (as Application.ExecuteAction).
		public virtual bool Execute()
		{
			if (OnExecute != null)
			{
				OnExecute(this);
				return true;
			}
			TWinControl focused = Windows.FFocusedControl;
			return focused != null && focused.ExecuteAction(this);
		}

		// OnUpdate, else the focused control's UpdateAction.
		public virtual bool Update()
		{
			if (OnUpdate != null)
			{
				OnUpdate(this);
				return true;
			}
			TWinControl focused = Windows.FFocusedControl;
			return focused != null && focused.UpdateAction(this);
		}
	}

	// Caption, Enabled and Visible are pushed to the menu items and buttons linked to the action.
	public partial class TAction : TBasicAction
	{
		internal readonly List<object> FClients = new List<object>();
		string FCaption = "";
		bool FEnabled = true;
		bool FVisible = true;

		public TAction() : this(null) { }
		public TAction(Component AOwner) : base(AOwner) { }

		public TActionList ActionList { get; set; }

		public string Caption
		{
			get => FCaption;
			set { FCaption = value ?? ""; Propagate(); }
		}
		public bool Enabled
		{
			get => FEnabled;
			set { FEnabled = value; Propagate(); }
		}
		public bool Visible
		{
			get => FVisible;
			set { FVisible = value; Propagate(); }
		}

		internal void Propagate()
		{
			foreach (object client in FClients)
			{
				if (client is TMenuItem item)
				{
					item.FCaption = FCaption;
					item.FEnabled = FEnabled;
					item.FVisible = FVisible;
				}
				else if (client is TControl control)
				{
					control.Caption = FCaption;
					control.Enabled = FEnabled;
					control.Visible = FVisible;
				}
			}
		}

		// A disabled action does not run.
		public override bool Execute()
		{
			Update();
			return FEnabled && base.Execute();
		}

		// The Action setter of menu items and tool buttons: Client leaves the old action's clients
		// and, linked to a TAction, takes its Caption, Enabled and Visible.
		internal static void Link(object Client, ref TBasicAction FAction, TBasicAction Value)
		{
			(FAction as TAction)?.FClients.Remove(Client);
			FAction = Value;
			if (Value is TAction a)
			{
				a.FClients.Add(Client);
				a.Propagate();
			}
		}

		// An enabled client's click: OnClick, else the action (VCL: an OnClick other than the action's own wins).
		internal static void Click(Component Client, TNotifyEvent OnClick, TBasicAction FAction)
		{
			if (OnClick != null && (FAction == null || OnClick != FAction.OnExecute))
				OnClick(Client);
			else if (FAction != null)
			{
				FAction.ActionComponent = Client;
				FAction.Execute();
			}
		}
	}

	public partial class TActionList : TComponent
	{
		public TActionList() : this(null) { }
		public TActionList(Component AOwner) : base(AOwner) { }
	}

	// ---- menus ----

	public partial class TMenuItem : TComponent, IEnumerable<TMenuItem>
	{
		internal readonly List<TMenuItem> FItems = new List<TMenuItem>();
		internal string FCaption = "";
		internal bool FEnabled = true;
		internal bool FVisible = true;
		TBasicAction FAction;

		public TMenuItem() : this(null) { }
		public TMenuItem(Component AOwner) : base(AOwner) { }

		public string Caption { get => FCaption; set => FCaption = value ?? ""; }
		public bool Visible { get => FVisible; set => FVisible = value; }
		public TNotifyEvent OnClick { get; set; }
		public TMenuItem Parent { get; internal set; }

		public TBasicAction Action
		{
			get => FAction;
			set => TAction.Link(this, ref FAction, value);
		}

		// OnClick, else the action (VCL: an OnClick other than the action's own wins).
		public virtual void Click()
		{
			if (FEnabled)
				TAction.Click(this, OnClick, FAction);
		}

		public void Add(TMenuItem Item)
		{
			FItems.Add(Item);
			Item.Parent = this;
		}
		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TMenuItem this[int Index] => FItems[Index];
		public IEnumerator<TMenuItem> GetEnumerator() => FItems.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => FItems.GetEnumerator();
	}

	public partial class TPopupMenu : TComponent
	{
		public TPopupMenu() : this(null) { }
		public TPopupMenu(Component AOwner) : base(AOwner)
		{
			Items = new TMenuItem(this);
		}

		public TMenuItem Items { get; }
		public bool AutoPopup { get; set; } = true;
		public Component PopupComponent { get; set; }
		public TNotifyEvent OnPopup { get; set; }

		// Test hooks: how often and where the menu was shown.
		public int PopupCount { get; private set; }
		public TPoint LastPopupPoint { get; private set; }

		// Showing runs OnPopup and the items' action updates (which decide what is visible); the
		// menu then counts as shown at (X, Y). The test picks an item with Click().
		public virtual void Popup(int X, int Y)
		{
			OnPopup?.Invoke(this);
			foreach (TMenuItem item in Items)
				item.Action?.Update();
			PopupCount++;
			LastPopupPoint = Types.Point(X, Y);
		}
	}

	// ---- the columns editor form's controls ----

	public partial class TListItem : System.MarshalByRefObject
	{
		internal TListItems FOwner;
		public TListItem() { }
		public TListItem(TListItems AOwner) { FOwner = AOwner; }
		public string Caption { get; set; } = "";
		public int Index => FOwner == null ? -1 : FOwner.FItems.IndexOf(this);
	}

	public partial class TListItems : System.MarshalByRefObject
	{
		internal readonly List<TListItem> FItems = new List<TListItem>();
		internal TCustomListView FView;
		public TListItems() { }
		public TListItems(TCustomListView AOwner) { FView = AOwner; }

		public TListItem Add()
		{
			TListItem item = new TListItem(this);
			FItems.Add(item);
			return item;
		}
		// Clearing also drops the selection.
		public void Clear()
		{
			FItems.Clear();
			if (FView != null)
				FView.ItemIndex = -1;
		}
		public int Count => FItems.Count;
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public TListItem this[int Index] => FItems[Index];
	}

	public delegate void TLVEditingEvent(object Sender, TListItem Item, ref bool AllowEdit);

	public partial class TCustomListView : TCustomListControl
	{
		// Rows are this many pixels high for GetItemAt.
		public const int ItemHeight = 16;

		public TCustomListView() : this(null) { }
		public TCustomListView(Component AOwner) : base(AOwner)
		{
			Items = new TListItems(this);
		}

		public TListItems Items { get; }
		public TLVEditingEvent OnEditing { get; set; }

		public TListItem GetItemAt(int X, int Y)
		{
			if (X < 0 || Y < 0 || (Width > 0 && X >= Width))
				return null;
			int index = Y / ItemHeight;
			return index < Items.Count ? Items[index] : null;
		}
	}

	public partial class TListView : TCustomListView
	{
		public TListView() : this(null) { }
		public TListView(Component AOwner) : base(AOwner) { }
	}

	public partial class TToolBar : TWinControl
	{
		public TToolBar() : this(null) { }
		public TToolBar(Component AOwner) : base(AOwner) { }
	}

	public partial class TToolButton : TControl
	{
		TBasicAction FAction;

		public TToolButton() : this(null) { }
		public TToolButton(Component AOwner) : base(AOwner) { }

		public TBasicAction Action
		{
			get => FAction;
			set => TAction.Link(this, ref FAction, value);
		}

		// OnClick, else the action; a disabled button does nothing.
		public override void Click()
		{
			if (Enabled)
				TAction.Click(this, OnClick, FAction);
		}
	}

	public partial class TSplitter : TControl
	{
		public TSplitter() : this(null) { }
		public TSplitter(Component AOwner) : base(AOwner) { }
	}

	public partial class TPanel : TWinControl
	{
		public TPanel() : this(null) { }
		public TPanel(Component AOwner) : base(AOwner) { }
	}
}
