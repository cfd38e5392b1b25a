/*
 * Builds the Columns editor's controls in code. CreateView makes the image and action lists and
 * the five commands first. It then makes a top toolbar whose buttons take either a command or a
 * caption and click handler, a popup menu of two command items and a separator, and a client panel
 * holding a splitter and the column list view. NewAction, NewButton and NewItem give every control
 * the form as owner. Each helper reads controls made before it, so the order of creation matters.
 */
using Borland.Vcl;

namespace TorveLix.Vcl
{
	// The Columns editor form's view: the controls its code uses, created and joined to its
	// handlers.
	public partial class TJDBGridColumnsEditor
	{
		internal TJDBGridColumns FColumns;

		// Stands for the form file VCL.NET loaded; called from the owner constructor.
		private void CreateView()
		{
			ImageList = new TImageList(this);
			// ActionList must exist before the first NewAction, which joins every action to it.
			ActionList = new TActionList(this);
			MoveUpCmd = NewAction("上へ移動(&U)", MoveUpCmdExecute);
			MoveDownCmd = NewAction("下へ移動(&D)", MoveDownCmdExecute);
			SelectAllCmd = NewAction("すべて選択(&S)", null);
			AddAllFieldsCmd = NewAction("全フィールドの追加(&F)", AddAllFieldsCmdExecute);
			RestoreDefaultsCmd = NewAction("デフォルトに戻す(&R)", RestoreDefaultsCmdExecute);

			// ToolBar1 is made before any NewButton, which parents each button on it, and after
			// the commands that the later buttons take.
			ToolBar1 = new TToolBar(this) { Parent = this, Align = TAlign.alTop };
			tbAddCol = NewButton("新規追加", null, tbAddColClick);
			tbRemoveCol = NewButton("選択項目の削除", null, tbRemoveColClick);
			tbSeparate = NewButton("", null, null);
			tbMoveUp = NewButton(null, MoveUpCmd, null);
			tbMoveDown = NewButton(null, MoveDownCmd, null);
			ToolButton1 = NewButton("", null, null);
			tbAddAllFields = NewButton(null, AddAllFieldsCmd, null);
			tbRestoreDefaults = NewButton(null, RestoreDefaultsCmd, null);

			PopupMenu = new TPopupMenu(this);
			AddAllFields1 = NewItem(null, AddAllFieldsCmd);
			Restoredefaults1 = NewItem(null, RestoreDefaultsCmd);
			N1 = NewItem("-", null);
			PopupMenu.Items.Add(AddAllFields1);
			PopupMenu.Items.Add(Restoredefaults1);
			PopupMenu.Items.Add(N1);

			Panel3 = new TPanel(this) { Parent = this, Align = TAlign.alClient };
			Splitter1 = new TSplitter(this) { Parent = Panel3, Align = TAlign.alTop };
			// lstCols takes PopupMenu as its menu, so the menu and its items are built first.
			lstCols = new TListView(this) { Parent = Panel3, Align = TAlign.alClient, PopupMenu = PopupMenu };
			lstCols.OnClick = lstColsClick;
			lstCols.OnDragDrop = lstColsDragDrop;
			lstCols.OnDragOver = lstColsDragOver;
			lstCols.OnEditing = lstColsEditing;
		}

		private TAction NewAction(string Caption, TNotifyEvent OnExecute)
		{
			TAction action = new TAction(this) { Caption = Caption, ActionList = ActionList };
			action.OnExecute = OnExecute;
			return action;
		}

		private TToolButton NewButton(string Caption, TAction Action, TNotifyEvent OnClick)
		{
			TToolButton button = new TToolButton(this) { Parent = ToolBar1 };
			// A button with an action takes its caption from the action, so Caption is read only
			// when Action is null.
			if (Action != null)
				button.Action = Action;
			else
				button.Caption = Caption;
			if (OnClick != null)
				button.OnClick = OnClick;
			return button;
		}

		private TMenuItem NewItem(string Caption, TAction Action)
		{
			TMenuItem item = new TMenuItem(this);
			if (Action != null)
				item.Action = Action;
			else
				item.Caption = Caption;
			return item;
		}
	}
}
