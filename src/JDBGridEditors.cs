/*
 * Adds design-time support for a data grid and its columns: a context-menu editor, property
 * editors that list dataset field names, and a form for managing the grid's column collection.
 * Choosing the columns verb or editing the Columns property leads to TJDBGridColumnsProperty.Edit,
 * which creates or reuses one shared editor form and binds it to the grid. The form keeps
 * FComponent, FColumns and TheDesigner as shared state, and every command that changes columns
 * calls TheDesigner.Modified and RefreshList. RefreshList also drives lstColsClick, which syncs
 * the designer selection and the enabled state of the commands.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace TorveLix
{
	namespace Vcl
	{
		[StructLayout(LayoutKind.Sequential, Pack=1, Size=1)]
		internal struct DirectionTable
		{
			
			/// <summary>
			/// Two-entry table indexed by 0 or 1: index 0 gives -1 and index 1 gives +1.
			/// </summary>
			internal static readonly sbyte[] Direction;
			
			static DirectionTable()
			{
				// Forces the grid unit's static constructor to run before the table is filled, so
				// that unit is initialized before this one is used.
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBGrid).TypeHandle);
				Direction = new sbyte[]{-1, 1};
			}
		}
		
	}
	namespace Vcl.Design
	{
		[TUnitName("TorveLix.Vcl.Design.JDBGridReg")]
		public partial class TJDBGridCompEditor : Borland.Vcl.Design.TComponentEditor
		{
			/// <summary>
			/// Must agree with the cases handled in GetVerb and ExecuteVerb, which are indices 0
			/// and 1.
			/// </summary>
			public override int GetVerbCount()
			{
				int Result = 2;
				return Result;
			}
			
			/// <summary>
			/// Any index other than 0 or 1 returns null.
			/// </summary>
			public override string GetVerb(int Index)
			{
				string Result = null;
				switch (Index)
				{
					case 0:
						Result = "バージョン情報(&A)";
						break;
					case 1:
						Result = "カラム設定(&C)...";
						break;
				}
				return Result;
			}
			
			/// <summary>
			/// Index 0 shows a fixed about box, and index 1 opens the grid's Columns property
			/// editor. Any other index does nothing.
			/// </summary>
			public override void ExecuteVerb(int Index)
			{
				switch (Index)
				{
					case 0:
						Borland.Vcl.Units.Forms.Application.MessageBox("JDBGrid Ver.3.2.12 for .Net\rCopyright 2000 - 2008 サンプル工房\r\r最新版は、http://www.sample-lab.example/ からどうぞ！\r\r(このコンポーネントはフリーウェアです。)", "ｺﾝﾎﾟｰﾈﾝﾄ ﾊﾞｰｼﾞｮﾝ情報", 64);
						break;
					case 1:
						// Routes through the registration unit so the Columns property goes
						// through the same editor as the Object Inspector.
						TorveLix.Vcl.Design.Units.JDBGridReg.EditProperty(base.Designer, base.GetComponent(), "Columns");
						break;
				}
			}
			
			public override void Edit()
			{
				base.Edit();
			}
			
			public TJDBGridCompEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner) { }
			/// <summary>
			/// Runs the registration unit's class constructor first. Every type below starts the
			/// same way, with its own unit.
			/// </summary>
			static TJDBGridCompEditor() {
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Design.Units.JDBGridReg).TypeHandle);
			}
		}
		
		/// <summary>
		/// Holds one property name, and EditProp runs the editor of a single property only when
		/// that property's name matches it.
		/// </summary>
		internal class PropertyNameEditor
		{
			
			internal string FPropName;
			public void EditProp([In]Borland.Vcl.Design.IProperty Prop)
			{
				// Both names are upper-cased before they are passed to the routine, and Prop.Edit
				// runs only when it returns zero.
				if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.UpperCase(Prop.GetName()), Borland.Vcl.Units.SysUtils.UpperCase(this.FPropName)) == 0) Prop.Edit();
			}
			
			public PropertyNameEditor(string PropName)
			{
				this.FPropName = PropName;
			}
			
			static PropertyNameEditor()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Design.Units.JDBGridReg).TypeHandle);
			}
		}
		
		[TUnitName("TorveLix.Vcl.Design.JDBGridReg")]
		internal partial class DBGridFieldNameProperty : Borland.Vcl.Design.TDBStringProperty
		{
			/// <summary>
			/// Fills the drop-down with the field names of the dataset behind the column's grid. If
			/// there is no grid, no data source or no dataset, List is left as it was passed in.
			/// </summary>
			public override void GetValueList(Borland.Vcl.TStrings List)
			{
				Borland.Vcl.TDataSource DataSource = null;
				// Assumes the first edited component is a TJColumn, so the cast fails for any
				// other type.
				TorveLix.Vcl.TJCustomDBGrid Grid = ((TorveLix.Vcl.TJColumn)this.GetComponent(0)).Grid;
				if (!ReferenceEquals(Grid, null))
				{
					DataSource = Grid.DataSource;
					if (!ReferenceEquals(DataSource, null) && !ReferenceEquals(DataSource.DataSet, null))
					{
						DataSource.DataSet.GetFieldNames(List);
					}
				}
			}
			
			static DBGridFieldNameProperty()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Design.Units.JDBGridReg).TypeHandle);
			}
			
			public DBGridFieldNameProperty([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		}
		
		[TUnitName("TorveLix.Vcl.Design.JDBGridReg")]
		internal partial class ColumnListSourceProperty : Borland.Vcl.Design.TDBStringProperty
		{
			/// <summary>
			/// Same as the grid field list, but the names come from the column's own ListSource
			/// dataset instead of the grid's data source.
			/// </summary>
			public override void GetValueList(Borland.Vcl.TStrings List)
			{
				Borland.Vcl.TDataSource DataSource = null;
				TorveLix.Vcl.TJColumn c = (TorveLix.Vcl.TJColumn)this.GetComponent(0);
				if (!ReferenceEquals(c, null))
				{
					DataSource = c.ListSource;
					if (!ReferenceEquals(DataSource, null) && !ReferenceEquals(DataSource.DataSet, null))
					{
						DataSource.DataSet.GetFieldNames(List);
					}
				}
			}
			
			static ColumnListSourceProperty()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Design.Units.JDBGridReg).TypeHandle);
			}
			
			public ColumnListSourceProperty([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		}
		
	}
	namespace Vcl
	{
		[TUnitName("TorveLix.Vcl.JDBColnEd")]
		public partial class TJDBGridColumnsEditor : Borland.Vcl.TForm
		{
			
			public Borland.Vcl.TSplitter Splitter1;
			
			public Borland.Vcl.TToolBar ToolBar1;
			
			public Borland.Vcl.TPanel Panel3;
			
			public Borland.Vcl.TListView lstCols;
			
			public Borland.Vcl.TImageList ImageList;
			
			public Borland.Vcl.TPopupMenu PopupMenu;
			
			public Borland.Vcl.TMenuItem AddAllFields1;
			
			public Borland.Vcl.TMenuItem Restoredefaults1;
			
			public Borland.Vcl.TMenuItem N1;
			
			public Borland.Vcl.TActionList ActionList;
			
			public Borland.Vcl.TAction MoveUpCmd;
			
			public Borland.Vcl.TAction MoveDownCmd;
			
			public Borland.Vcl.TAction SelectAllCmd;
			
			public Borland.Vcl.TAction AddAllFieldsCmd;
			
			public Borland.Vcl.TAction RestoreDefaultsCmd;
			
			public Borland.Vcl.TToolButton tbAddCol;
			
			public Borland.Vcl.TToolButton tbRemoveCol;
			
			public Borland.Vcl.TToolButton tbSeparate;
			
			public Borland.Vcl.TToolButton tbMoveUp;
			
			public Borland.Vcl.TToolButton tbAddAllFields;
			
			public Borland.Vcl.TToolButton tbRestoreDefaults;
			
			public Borland.Vcl.TToolButton tbMoveDown;
			
			public Borland.Vcl.TToolButton ToolButton1;
			
			/// <summary>
			/// The grid being edited. It is registered for free notification so the form can close
			/// when the grid is removed.
			/// </summary>
			public System.ComponentModel.Component FComponent;
			
			/// <summary>
			/// Set by TJDBGridColumnsProperty.Edit before each Edit call, and used to select
			/// components and to report changes.
			/// </summary>
			public Borland.Vcl.Design.IDesigner TheDesigner;
			/// <summary>
			/// The designer selection follows the list: the chosen column, else the whole
			/// collection, else the grid itself.
			/// </summary>
			public void lstColsClick(object Sender)
			{
				Borland.Vcl.TListView list = this.lstCols;
				if (list.ItemIndex >= 0)
				{
					this.TheDesigner.SelectComponent(this.FColumns[list.ItemIndex]);
				}
				else if (!ReferenceEquals(this.FColumns, null))
				{
					this.TheDesigner.SelectComponent(this.FColumns);
				}
				else
				{
					this.TheDesigner.SelectComponent(this.FComponent);
				}
				// Remove needs a selection, up needs a row above, and down needs a row below. For
				// example, with 3 items and index 2 selected, down is disabled.
				this.tbRemoveCol.Enabled = list.ItemIndex > -1;
				this.MoveUpCmd.Enabled = list.ItemIndex > 0;
				this.MoveDownCmd.Enabled = list.ItemIndex > -1 && list.ItemIndex < list.Items.Count - 1;
			}
			
			/// <summary>
			/// Appends a column, rebuilds the list and selects the new last row.
			/// </summary>
			public void tbAddColClick(object Sender)
			{
				this.FColumns.Add();
				this.RefreshList();
				this.lstCols.ItemIndex = this.FColumns.Count - 1;
				this.TheDesigner.Modified();
			}
			
			/// <summary>
			/// Frees the selected column, then keeps the selection at the same position, or on the
			/// new last row when the last row was removed.
			/// </summary>
			public void tbRemoveColClick(object Sender)
			{
				TorveLix.Vcl.TJDBGrid Grid = null;
				int OldIndex = this.lstCols.ItemIndex;
				this.FColumns[this.lstCols.ItemIndex].Free();
				this.RefreshList();
				if (OldIndex < this.lstCols.Items.Count)
				{
					this.lstCols.ItemIndex = OldIndex;
				}
				else
				{
					this.lstCols.ItemIndex = this.lstCols.Items.Count - 1;
				}
				Grid = this.FComponent as TorveLix.Vcl.TJDBGrid;
				// Clamps RowsPerRecord to the remaining column count. For example, 3 rows per
				// record with 2 columns left becomes 2.
				if (Grid.RowsPerRecord > Grid.Columns.Count)
				{
					Grid.RowsPerRecord = Grid.Columns.Count;
				}
				// Called directly so the designer selection and button states match the new
				// selection.
				this.lstColsClick(this.lstCols);
				this.TheDesigner.Modified();
			}
			
			/// <summary>
			/// Gives the column above the selected index, which swaps the two. For example, with
			/// index 3 selected, column 2 becomes 3, the selected column drops to 2, and the
			/// selection follows it.
			/// </summary>
			public void MoveUpCmdExecute(object Sender)
			{
				this.FColumns[this.lstCols.ItemIndex - 1].Index = this.lstCols.ItemIndex;
				this.lstCols.ItemIndex = this.lstCols.ItemIndex - 1;
				this.TheDesigner.Modified();
				this.RefreshList();
			}
			
			/// <summary>
			/// Mirror of MoveUp: the column below takes the current index, and the selection moves
			/// down one row.
			/// </summary>
			public void MoveDownCmdExecute(object Sender)
			{
				this.FColumns[this.lstCols.ItemIndex + 1].Index = this.lstCols.ItemIndex;
				this.lstCols.ItemIndex = this.lstCols.ItemIndex + 1;
				this.TheDesigner.Modified();
				this.RefreshList();
			}
			
			public void AddAllFieldsCmdExecute(object Sender)
			{
				this.FColumns.AddAllFields();
				this.TheDesigner.Modified();
				this.RefreshList();
			}
			
			public void RestoreDefaultsCmdExecute(object Sender)
			{
				this.FColumns.RestoreDefaults();
				this.TheDesigner.Modified();
				this.RefreshList();
			}
			
			/// <summary>
			/// Only drags that start in this list are handled. The selected column moves to the row
			/// under the cursor, and a drop on empty space changes nothing.
			/// </summary>
			public void lstColsDragDrop(object Sender, object Source, int X, int Y)
			{
				if (object.Equals(Sender, Source))
				{
					Borland.Vcl.TListItem Over = this.lstCols.GetItemAt(X, Y);
					if (!ReferenceEquals(Over, null))
					{
						this.FColumns[this.lstCols.ItemIndex].Index = Over.Index;
						this.lstCols.ItemIndex = Over.Index;
						this.TheDesigner.Modified();
						this.RefreshList();
					}
				}
			}
			
			public void lstColsDragOver(object Sender, object Source, int X, int Y, Borland.Vcl.TDragState State, ref bool Accept)
			{
				// Accepts a drag only when it comes from the list itself, which is what DragDrop
				// relies on.
				Accept = object.Equals(Source, Sender);
			}
			
			public void lstColsEditing(object Sender, Borland.Vcl.TListItem Item, ref bool AllowEdit)
			{
				// Captions are built by RefreshList as "index - name", so in-place editing is
				// always refused.
				AllowEdit = false;
			}
			
			/// <summary>
			/// Closes the form when the edited grid is removed. Field notifications trigger a
			/// refresh only while the grid's data link is enabled.
			/// </summary>
			protected internal override void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
			{
				base.Notification(AComponent, Operation);
				if (Operation == Borland.Vcl.TOperation.opRemove && object.Equals(AComponent, this.FComponent))
				{
					base.Close();
				}
				else if (AComponent is Borland.Vcl.TField && (this.FComponent as TorveLix.Vcl.TJDBGrid).DataLinkEnabled)
				{
					this.RefreshList();
				}
			}
			
			/// <summary>
			/// Binds the shared form to a new grid, moving the free notification from the previous
			/// grid to this one.
			/// </summary>
			public void Edit(TorveLix.Vcl.TJDBGrid AGrid)
			{
				if (!ReferenceEquals(this.FComponent, null))
				{
					Borland.Vcl.TComponentHelper.RemoveFreeNotification(this.FComponent, this);
				}
				this.FComponent = AGrid;
				Borland.Vcl.TComponentHelper.FreeNotification(this.FComponent, this);
				this.FColumns = AGrid.Columns;
				// Clears the selection before refreshing, so a row index left over from another
				// grid is not restored.
				this.lstCols.ItemIndex = -1;
				this.RefreshList();
				base.Show();
			}
			
			/// <summary>
			/// Rebuilds the list from FColumns and restores the earlier selection when that row
			/// still exists.
			/// </summary>
			public void RefreshList()
			{
				int i = 0;
				Borland.Vcl.TListItem p = null;
				if (!ReferenceEquals(this.lstCols, null))
				{
					// Saved before Clear, because clearing the items loses the selection.
					int prev_index = this.lstCols.ItemIndex;
					this.lstCols.Items.Clear();
					if (this.FComponent is TorveLix.Vcl.TJDBGrid && !ReferenceEquals(this.FColumns, null))
					{
						this.AddAllFieldsCmd.Enabled = (this.FComponent as TorveLix.Vcl.TJDBGrid).DataLinkEnabled;
						this.RestoreDefaultsCmd.Enabled = this.FColumns.State == TorveLix.Vcl.TJDBGridColumnsState.csCustomized;
						// While the collection is in its default state, no rows are listed and the
						// list stays empty.
						if (this.FColumns.State != TorveLix.Vcl.TJDBGridColumnsState.csDefault)
						{
							for (i = 0; i < this.FColumns.Count; i++)
							{
								p = this.lstCols.Items.Add();
								p.Caption = System.Convert.ToString(i) + " - " + this.FColumns[i].DisplayName;
							}
							// The earlier index is restored only if it still fits, for example
							// after columns were removed.
							if (prev_index < this.lstCols.Items.Count)
							{
								this.lstCols.ItemIndex = prev_index;
							}
							this.lstColsClick(this.lstCols);
						}
					}
				}
			}
			
			static TJDBGridColumnsEditor()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBColnEd).TypeHandle);
			}
			
			/// <summary>
			/// Builds the form's controls through CreateView.
			/// </summary>
			public TJDBGridColumnsEditor(System.ComponentModel.Component AOwner) : base(AOwner) { CreateView(); }
			/// <summary>
			/// The CreateNew form of constructor, which does not call CreateView, so the designed
			/// controls are not created.
			/// </summary>
			[TIdentifier("CreateNew")]
			public TJDBGridColumnsEditor(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue((Borland.Vcl.TCustomForm.__n42ae3995bb5a27f8201ec102)0)]Borland.Vcl.TCustomForm.__n42ae3995bb5a27f8201ec102 
				AFlag) : base(AOwner, Dummy, AFlag) { }
		}
		
		[TUnitName("TorveLix.Vcl.JDBColnEd")]
		public partial class TJDBGridColumnsProperty : Borland.Vcl.Design.TClassProperty
		{
			/// <summary>
			/// Builds the attribute set as a bit mask of paDialog and paReadOnly, so the Object
			/// Inspector shows an ellipsis button and does not allow the value to be typed in.
			/// </summary>
			public override Borland.Vcl.Design.TPropertyAttributes GetAttributes()
			{
				Borland.Vcl.Design.TPropertyAttributes Result = (Borland.Vcl.Design.TPropertyAttributes)(
					(1 << (int)Borland.Vcl.Design.TPropertyAttribute.paDialog) | 
					(1 << (int)Borland.Vcl.Design.TPropertyAttribute.paReadOnly));
				return Result;
			}
			
			public string GetDisplayName()
			{
				string Result = "(TJDBGridColumns)";
				return Result;
			}
			
			/// <summary>
			/// Uses one editor form owned by Application, created on first use and reused after
			/// that. Its designer and caption are reset on every call.
			/// </summary>
			public override void Edit()
			{
				if (ReferenceEquals(TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor, null))
				{
					TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor = new TorveLix.Vcl.TJDBGridColumnsEditor(Borland.Vcl.Units.Forms
						.Application);
				}
				TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor.TheDesigner = base.Designer;
				TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor.Caption = this.GetName();
				System.MarshalByRefObject Temp = this.GetComponent(0);
				// Walks up the owner chain from the edited object until it reaches a Component, or
				// until the chain ends with null.
				for (; !(Temp is System.ComponentModel.Component) && !ReferenceEquals(Temp, null); Temp = (Temp as Borland.Vcl.__n55dcf512b8b3d981086a5e3e).GetOwner())
					;
				if (!(Temp is System.ComponentModel.Component))
				{
					throw new System.Exception("Owner component not found.");
				}
				// Throws if no owning component is found or if the owner is not a TJDBGrid, before
				// the form is bound.
				if (!(Temp is TorveLix.Vcl.TJDBGrid))
				{
					throw new System.Exception("Owner jdbgrid not found.");
				}
				TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor.Edit(Temp as TorveLix.Vcl.TJDBGrid);
			}
			
			static TJDBGridColumnsProperty()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBColnEd).TypeHandle);
			}
			
			public TJDBGridColumnsProperty([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		}
		
		[TUnitName("TorveLix.Vcl.JDBColnEd")]
		public class THackJDBGrid : TorveLix.Vcl.TJCustomDBGrid
		{
			static THackJDBGrid()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBColnEd).TypeHandle);
			}
			
			public THackJDBGrid(System.ComponentModel.Component AOwner) : base(AOwner) { }
		}
		
		[TUnitName("TorveLix.Vcl.JDBColnEd")]
		public class THackJColumn : TorveLix.Vcl.TJColumn
		{
			static THackJColumn()
			{
				RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBColnEd).TypeHandle);
			}
			
			public THackJColumn(Borland.Vcl.TCollection Collection) : base(Collection) { }
		}
		
	}
}
