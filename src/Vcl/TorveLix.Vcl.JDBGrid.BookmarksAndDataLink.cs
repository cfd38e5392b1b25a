/*
 * Keeps a grid's multi-row selection as a sorted list of dataset bookmark strings, links the grid
 * to its dataset with a column-to-field map, and provides the in-place cell editor with lookup,
 * pick-list and check-box modes. TJBookmarkList orders bookmarks through the dataset's
 * CompareBookmarks and caches its last Find result; its list is a NotifyingBookmarkList, so any
 * change to the list resets that cache. TJGridDataLink forwards dataset events to the grid and
 * holds FFieldMap, where an entry of -1 marks a column with no matching field. GridLookupEditList
 * sets the editor's style and active list in UpdateContents, fills the list in DropDown and writes
 * the chosen value back to the field in CloseUp.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace TorveLix.Vcl
{
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using TorveLix.Vcl.Units;
	[TUnitName("TorveLix.Vcl.JDBGrid")]
	public partial class TJBookmarkList : System.IDisposable
	{
		/// <summary>
		/// Clear runs while FList still exists. FreeAndNil goes through an object-typed local
		/// because its ref parameter needs one. Disposed_ makes any later call do nothing.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				Clear();
				object ListObject = FList;
				SysUtils.FreeAndNil(ref ListObject);
				FList = ListObject as TList;
				Disposed_ = true;
			}
		}
		
		internal int GetCount()
		{
			int Result = 0;
			Result = FList.Count;
			return Result;
		}
		/// <summary>
		/// Remove all bookmarks from the list.
		/// </summary>
		public void Clear()
		{
			// The grid is repainted only when something was removed, so clearing an empty list
			// costs nothing.
			if (FList.Count != 0)
			{
				FList.Clear();
				FGrid.Invalidate();
			}
		}
		/// <summary>
		/// Delete the records corresponding to the bookmarks in this list.
		/// </summary>
		public void Delete()
		{
			int I = 0;
			TDataSet DataSet = FGrid.DataLink.DataSource.DataSet;
			DataSet.DisableControls();
			try
			{
				I = (FList.Count - 1);
				if (I >= 0)
				{
					do
					{
						DataSet.Bookmark = ((string) (FList[I]));
						DataSet.Delete();
						FList.Delete(I);
						-- I;
					} while (!(I == -1));
				}
			}
			finally
			{
				DataSet.EnableControls();
			}
		}
		/// <summary>
		/// Search for the bookmark in the bookmark list.  If the bookmark
		/// is present then the function will return True and Index will
		/// identify the item in the list.  If the bookmark is not in the
		/// list, then False is returned.  Index indicates where the new
		/// item should be inserted (via an insert method).
		/// </summary>
		public bool Find([In] string Item, ref int Index)
		{
			// Binary search with Compare. On a match it keeps searching left (H = I - 1), so L
			// ends on the first equal item or, when none is found, on the insertion point that
			// keeps the list sorted. For example, with [a, c, e] and "d": I=1 gives c<d so L=2,
			// then I=2 gives e>d so H=1, and the result is Index=2, false. A repeat search for the
			// same string reuses the cached answer until BookmarksChanged sets FCacheIndex to -1.
			// Null and "" count as the same item.
			int L = 0;
			int H = 0;
			int I = 0;
			int C = 0;
			bool Result = false;
			if ((Item ?? "") == (FCache ?? "") && FCacheIndex >= 0)
			{
				Index = FCacheIndex;
				Result = FCacheFind;
			}
			else
			{
				Result = false;
				L = 0;
				H = (FList.Count - 1);
				while (L <= H)
				{
					I = ((L + H) >> 1);
					C = Compare(((string) (FList[I])), Item);
					if (C < 0)
					{
						L = (I + 1);
					}
					else
					{
						H = (I - 1);
						if (C == 0)
						{
							Result = true;
							L = I;
						}
					}
				}
				Index = L;
				FCache = Item;
				FCacheIndex = Index;
				FCacheFind = Result;
			}
			return Result;
		}
		/// <summary>
		/// Returns the index of the item that matches the given Item.  If
		/// the item is not in the list, then -1 is returned.
		/// </summary>
		public int IndexOf([In] string Item)
		{
			int Result = 0;
			// When the item is absent, Find leaves the insertion point in Result, so it is
			// replaced with -1 here.
			if (!Find(Item, ref Result))
			{
				Result = -1;
			}
			return Result;
		}
		/// <summary>
		/// Remove all bookmarks that are no longer valid.
		/// </summary>
		public bool Refresh()
		{
			// Returns true when at least one bookmark was removed.
			int I = 0;
			TDataSet DataSet = null;
			bool Result = false;
			DataSet = FGrid.DataLink.DataSource.DataSet;
			try
			{
			// Ends any pending edit first, so every bookmark is checked against records in browse
			// mode.
			DataSet.CheckBrowseMode();
			I = (FList.Count - 1);
			if (I >= 0)
			{
				do
				{
					bool Valid = false;
					// BookmarkValid takes a pointer, so the string is copied to unmanaged ANSI
					// memory and freed in finally even if the check throws.
					IntPtr Mark = Marshal.StringToHGlobalAnsi((string) (FList[I]));
					try
					{
						Valid = DataSet.BookmarkValid(Mark);
					}
					finally
					{
						Marshal.FreeHGlobal(Mark);
					}
					if (!Valid)
					{
						Result = true;
						FList.Delete(I);
					}
					-- I;
				} while (!(I == -1));
			}
			}
			finally
			{
			// Always realigns the dataset cursor. The grid is repainted only if entries were
			// dropped.
			DataSet.UpdateCursorPos();
			if (Result)
			{
				FGrid.Invalidate();
			}
			}
			return Result;
		}
		
		/// <summary>
		/// CurrentRow raises when the link is inactive, so reading the selection needs an active
		/// link.
		/// </summary>
		internal bool GetCurrentRowSelected()
		{
			bool Result = false;
			int I = 0;
			Result = Find(CurrentRow(), ref I);
			return Result;
		}
		
		internal string GetItem(int Index)
		{
			string Result = "";
			Result = ((string) (FList[Index]));
			return Result;
		}
		
		internal void SetCurrentRowSelected(bool Value)
		{
			int I = 0;
			string Cur = CurrentRow();
			if (!string.IsNullOrEmpty(Cur) && Find(Cur, ref I) != Value)
			{
				if (Value)
				{
					FList.Insert(I, Cur);
				}
				else
				{
					FList.Delete(I);
				}
				FGrid.InvalidateRow(FGrid.Row);
			}
		}
		/// <summary>
		/// Owned by this object, created in the constructor and freed in Dispose. It holds bookmark
		/// strings in CompareBookmarks order.
		/// </summary>
		internal TList FList = null;
		internal TJCustomDBGrid FGrid;
		/// <summary>
		/// The Find cache: the last searched bookmark, the index found for it and whether it
		/// matched. An FCacheIndex of -1 marks the cache as stale.
		/// </summary>
		internal string FCache = "";
		internal int FCacheIndex = 0;
		internal bool FCacheFind = false;
		/// <summary>
		/// Set only through LinkActive. CurrentRow refuses to read a bookmark while it is false.
		/// </summary>
		internal bool FLinkActive = false;
		
		/// <summary>
		/// Called on every list change and on Clear, so Find never returns an index from an earlier
		/// list state.
		/// </summary>
		internal void BookmarksChanged()
		{
			FCache = "";
			FCacheIndex = (-1);
		}
		
		protected internal string CurrentRow()
		{
			string Result = "";
			if (!FLinkActive)
			{
				// Reports the SDataSetClosed message when the grid's link is inactive.
				JDBGrid.RaiseGridError(Borland.Delphi.Units.System.LoadResString(typeof(DBConsts), "Borland.Vcl.DBConsts:SDataSetClosed"));
			}
			Result = FGrid.DataLink.DataSource.DataSet.Bookmark;
			return Result;
		}
		
		/// <summary>
		/// Copies both bookmarks to unmanaged ANSI memory for CompareBookmarks and frees them in
		/// finally. Find treats a negative result as "Item1 sorts before Item2".
		/// </summary>
		protected internal int Compare([In] string Item1, [In] string Item2)
		{
			TDataSet DataSet = FGrid.DataLink.DataSource.DataSet;
			int Result = 0;
			IntPtr I1 = 0;
			IntPtr I2 = 0;
			try
			{
			I1 = Marshal.StringToHGlobalAnsi(Item1);
			I2 = Marshal.StringToHGlobalAnsi(Item2);
			Result = DataSet.CompareBookmarks(I1, I2);
			}
			finally
			{
				Marshal.FreeHGlobal(I1);
			if (I2 != System.IntPtr.Zero)
			{
				Marshal.FreeHGlobal(I2);
			}
			}
			return Result;
		}
		
		/// <summary>
		/// Selection is cleared whenever the link is switched on or off, so no bookmark survives a
		/// change of activation.
		/// </summary>
		protected internal void LinkActive(bool Value)
		{
			Clear();
			FLinkActive = Value;
		}
		protected internal bool Disposed_;
		public TJBookmarkList(TJCustomDBGrid AGrid) : base()
		{
			// A notifying list is used so that every insert or delete resets the Find cache.
			FList = new NotifyingBookmarkList(this);
			FGrid = AGrid;
		}
		/// <summary>
		/// These members delegate to TObjectHelper to give the class the usual TObject-style
		/// operations.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		[return: TAliasType(typeof(ClassRef))]
		public ClassRef ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(4u)]
		public static string ClassName(BookmarkListClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		
		[TMethod(4u)]
		public static bool ClassNameIs(BookmarkListClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		
		[TMethod(4u)]
		[return: TAliasType(typeof(ClassRef))]
		public static ClassRef ClassParent(BookmarkListClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		
		[TMethod(4u)]
		public static System.Type ClassInfo(BookmarkListClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		
		[TMethod(4u)]
		public static bool InheritsFrom(BookmarkListClass Self, ClassRef AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(BookmarkListClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		
		[TMethod(4u)]
		public static string MethodName(BookmarkListClass Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		[Browsable(false)]
		public int Count
		{
			get
			{
				int result = GetCount();
				return result;
			}
			
		}
		/// <summary>
		/// This property controls whether the current row is selected.
		/// </summary>
		[Browsable(false)]
		public bool CurrentRowSelected
		{
			get
			{
				bool result = GetCurrentRowSelected();
				return result;
			}
			set
			{
				SetCurrentRowSelected(value);
			}
			
		}
		/// <summary>
		/// This property provides access to the bookmark list as an array.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Items")]
		[Browsable(false)]
		public string this[int Index]
		{
			get
			{
				string result = GetItem(Index);
				return result;
			}
			
		}
		
		/// <summary>
		/// Forces the JDBGrid type's static constructor to run before this type is used. The same
		/// pattern is repeated in the other classes below.
		/// </summary>
		static TJBookmarkList()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JDBGrid).TypeHandle);
		}
		
	}
	
	
	/// <summary>
	/// A TList whose notifications and Clear call back into the owning bookmark list to reset its
	/// Find cache.
	/// </summary>
	class NotifyingBookmarkList : TList
	{
		
		protected internal override void Notify(object Instance, TListNotification Action)
		{
			FBookmarkList.BookmarksChanged();
		}
		internal TJBookmarkList FBookmarkList;
		
		public NotifyingBookmarkList(TJBookmarkList AList) : base()
		{
			FBookmarkList = AList;
		}
		
		public override void Clear()
		{
			base.Clear();
			FBookmarkList.BookmarksChanged();
		}
		
		static NotifyingBookmarkList()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JDBGrid).TypeHandle);
		}
		
	}
	
	[TUnitName("TorveLix.Vcl.JDBGrid")]
	public class TJGridDataLink : Borland.Vcl.TDataLink
	{
		/// <summary>
		/// Upper limit on the number of column mappings. AddMapping raises an error at this size
		/// and never grows the map past it.
		/// </summary>
		const int MaxMapSize = 268435455;
		
		public override void Destroy()
		{
			// The field map is dropped before base destruction. Disposed_ stops a second call from
			// doing anything.
			if (!Disposed_)
			{
				ClearMapping();
				base.Destroy();
				Disposed_ = true;
			}
		}
		
		protected internal void BuildAggMap()
		{
		}
		
		protected internal override void ActiveChanged()
		{
			// A unidirectional dataset is rejected before the grid is told about the activation.
			// FModified is reset because any pending cell edit no longer applies.
			if (Active && DataSource != null && DataSource.DataSet != null && DataSource.DataSet.IsUniDirectional)
			{
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DBConsts), "Borland.Vcl.DBConsts:SDataSetUnidirectional"), null);
			}
			FGrid.LinkActive(Active);
			FModified = false;
		}
		
		protected internal override void DataSetChanged()
		{
			// The grid reloads its data, so a pending modification flag is discarded.
			FGrid.DataChanged();
			FModified = false;
		}
		
		protected internal override void DataSetScrolled(int Distance)
		{
			// BeginUpdate/EndUpdate wrap the scroll and repaint as one update. The finally block
			// keeps the update count balanced if Scroll throws.
			FGrid.BeginUpdate();
			try
			{
				FGrid.Scroll(Distance);
				FGrid.Invalidate();
			}
			finally
			{
				FGrid.EndUpdate();
			}
		}
		
		protected internal override void FocusControl([In] TField Field)
		{
			if (Field != null)
			{
				// The editor is shown only if the grid actually selected Field and focus could be
				// taken.
				FGrid.SelectedField = Field;
				if (FGrid.SelectedField == Field && FGrid.AcquireFocus())
				{
					FGrid.ShowEditor();
				}
			}
		}
		
		protected internal override void EditingChanged()
		{
			FGrid.EditingChanged();
		}
		
		protected internal virtual bool IsAggRow(int Value)
		{
			bool Result = false;
			return Result;
		}
		protected internal override void LayoutChanged()
		{
			// FLayoutFromDataset is forced to true while the grid relays itself out, then its
			// previous value is restored in finally, so nested calls keep the outer value.
			bool OldLayoutFromDataset = FGrid.FLayoutFromDataset;
			FGrid.FLayoutFromDataset = true;
			try
			{
				FGrid.LayoutChanged();
			}
			finally
			{
			FGrid.FLayoutFromDataset = OldLayoutFromDataset;
			}
			base.LayoutChanged();
		}
		
		protected internal override int MoveBy(int Distance)
		{
			int Result = 0;
			Result = base.MoveBy(Distance);
			return Result;
		}
		
		protected internal override void RecordChanged(TField Field)
		{
			FGrid.RecordChanged(Field);
			FModified = false;
		}
		
		protected internal override void UpdateData()
		{
			// FInUpdateData marks the update as in progress for its whole duration. The grid's
			// data is written only if Modified was called since the last reset, and the flag is
			// cleared either way.
			FInUpdateData = true;
			try
			{
				if (FModified)
				{
					FGrid.UpdateData();
				}
				FModified = false;
			}
			finally
			{
				FInUpdateData = false;
			}
		}
		
		/// <summary>
		/// Returns the FieldList index for a column, or -1 both for an out-of-range column and for
		/// a column whose field was not found.
		/// </summary>
		protected internal int GetMappedIndex(int ColIndex)
		{
			int Result = 0;
			if (0 <= ColIndex && ColIndex < FFieldCount)
			{
				Result = FFieldMap[ColIndex];
			}
			else
			{
				Result = -1;
			}
			return Result;
		}
		internal int FFieldCount;
		internal int[] FFieldMap;
		internal bool FModified;
		internal bool FInUpdateData;
		
		/// <summary>
		/// True when there is no dataset. Otherwise it follows DataSet.DefaultFields, but with a
		/// sparse map any unmapped column makes it false. For example, a map of [0, -1, 2] returns
		/// false at I=1.
		/// </summary>
		internal bool GetDefaultFields()
		{
			int I = 0, Limit = 0;
			bool Result = false;
			Result = true;
			if (DataSet != null)
			{
				Result = DataSet.DefaultFields;
			}
			if (Result && SparseMap)
			{
				I = 0;
				Limit = (FFieldCount - 1);
				if (I <= Limit)
				{
				Limit ++;
				do
				{
					if (FFieldMap[I] < 0)
					{
						Result = false;
						break;
					}
					 ++ I;
				} while (!(I == Limit));
				}
			}
			return Result;
		}
		
		/// <summary>
		/// Returns null for an out-of-range index or an unmapped column, so callers must check for
		/// null.
		/// </summary>
		internal TField GetFields(int I)
		{
			TField Result = null;
			if (0 <= I && I < FFieldCount && FFieldMap[I] >= 0)
			{
				Result = DataSet.FieldList[FFieldMap[I]];
			}
			else
			{
				Result = null;
			}
			return Result;
		}
		internal bool FSparseMap;
		internal TJCustomDBGrid FGrid;
		
		public TJGridDataLink(TJCustomDBGrid AGrid) : base()
		{
			FGrid = AGrid;
			// Marks the link as belonging to a visual control.
			VisualControl = true;
		}
		/// <summary>
		/// Appends one column mapping.
		/// </summary>
		public bool AddMapping([In] string FieldName)
		{
			int NewSize = 0;
			TField Field = null;
			bool Result = false;
			Result = true;
			if (FFieldCount >= MaxMapSize)
			{
				JDBGrid.RaiseGridError(Borland.Delphi.Units.System.LoadResString(typeof(DBConsts), "Borland.Vcl.DBConsts:STooManyColumns"));
			}
			// With a sparse map a missing field becomes a -1 entry. Otherwise FieldByName is used,
			// which raises for an unknown name.
			if (SparseMap)
			{
				Field = DataSet.FindField(FieldName);
			}
			else
			{
				Field = DataSet.FieldByName(FieldName);
			}
			// The map grows only when full: first to 8 entries, then by doubling (8, 16, 32, ...),
			// capped at MaxMapSize. Existing entries are copied into the new array.
			if (FFieldCount == ((FFieldMap != null)?FFieldMap.Length:0))
			{
				NewSize = ((FFieldMap != null)?FFieldMap.Length:0);
				if (NewSize == 0)
				{
					NewSize = 8;
				}
				else
				{
					NewSize += NewSize;
				}
				if (NewSize < FFieldCount)
				{
					NewSize = FFieldCount + 1;
				}
				if (NewSize > MaxMapSize)
				{
					NewSize = MaxMapSize;
				}
				int[] OldMap = this.FFieldMap;
				this.FFieldMap = new int[(NewSize < 0) ? 0 : NewSize];
				if (NewSize > 0 && OldMap != null)
					System.Array.Copy(OldMap, this.FFieldMap, ((OldMap.Length > NewSize)?NewSize:OldMap.Length));
			}
			if (Field != null)
			{
				// Stores the field's position in DataSet.FieldList and asks the field to notify
				// the grid when the field is freed.
				FFieldMap[FFieldCount] = DataSet.FieldList.IndexOfObject(Field);
				Field.FreeNotification(FGrid);
			}
			else
			{
				FFieldMap[FFieldCount] = ( - 1);
			}
			++ FFieldCount;
			return Result;
		}
		
		/// <summary>
		/// Empties the map. The next AddMapping starts again with an 8-entry array.
		/// </summary>
		public void ClearMapping()
		{
			FFieldMap = null;
			FFieldCount = 0;
		}
		public void Modified()
		{
			FModified = true;
		}
		/// <summary>
		/// With a pending modification, the record is reloaded through RecordChanged(null), which
		/// also clears FModified. Otherwise the dataset's edit is cancelled.
		/// </summary>
		public void Reset()
		{
			if (FModified)
			{
				RecordChanged(null);
			}
			else
			{
				DataSet.Cancel();
			}
		}
		[Browsable(false)]
		public bool DefaultFields
		{
			get
			{
				bool result = GetDefaultFields();
				return result;
			}
			
		}
		[Browsable(false)]
		public int FieldCount
		{
			get
			{
				int result = FFieldCount;
				return result;
			}
			
		}
		[System.Runtime.CompilerServices.IndexerName("Fields")]
		[Browsable(false)]
		public TField this[int I]
		{
			get
			{
				TField result = GetFields(I);
				return result;
			}
			
		}
		[Browsable(false)]
		public bool SparseMap
		{
			get
			{
				bool result = FSparseMap;
				return result;
			}
			set
			{
				FSparseMap = value;
			}
			
		}
		[Browsable(false)]
		public TJCustomDBGrid Grid
		{
			get
			{
				TJCustomDBGrid result = FGrid;
				return result;
			}
			
		}
		static TJGridDataLink()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JDBGrid).TypeHandle);
		}
		
	}
	
	class GridLookupEditList : TInplaceEditList
	{
		
		/// <summary>
		/// In check style the whole client area counts as the button.
		/// </summary>
		protected internal bool OverButton([In] TPoint P)
		{
			bool Result = false;
			if (FEditStyle == TJEditStyle.esCheck)
			{
				Result = Types.PtInRect(ClientRect, P);
			}
			else
			{
				Result = Types.PtInRect(ButtonRect(), P);
			}
			return Result;
		}
		
		[MessageMethod(Messages.WM_SETFOCUS)]
		public virtual void WMSetFocus(ref TWMSetFocus Message)
		{
			base.WMSetFocus(ref Message);
			if (FEditStyle == TJEditStyle.esCheck)
			{
				/* Hide default caret - interferes with redraw of cell */
				Windows.HideCaret(Handle);
			}
		}
		
		/// <summary>
		/// Reads the chosen value before hiding the list: KeyValue for the lookup list, or the
		/// selected pick-list text. With no pick-list selection the value stays "", and accepting
		/// then writes empty text.
		/// </summary>
		protected internal override void CloseUp(bool Accept)
		{
			object Value = null;
			if (ListVisible)
			{
				if (Windows.GetCapture() != 0)
				{
					// WM_CANCELMODE is sent to the window holding mouse capture before the list
					// hides, so it gives up the capture.
					Windows.SendMessage(Windows.GetCapture(), Messages.WM_CANCELMODE, 0, 0);
				}
				Value = "";
				if (ActiveList == DataList)
				{
					Value = DataList.KeyValue;
				}
				else if (PickList.ItemIndex != ( - 1))
				{
					Value = PickList.Items[PickList.ItemIndex];
				}
				// Hides the list window without moving, resizing, activating it or changing its
				// z-order. The list and lookup sources are then detached.
				Windows.SetWindowPos(ActiveList.Handle, 0, 0, 0, 0, 0, Windows.SWP_NOZORDER | Windows.SWP_NOACTIVATE | Windows.SWP_NOSIZE | Windows.SWP_NOMOVE | Windows.SWP_HIDEWINDOW);
				ListVisible = false;
				if (FDataList != null)
				{
					FDataList.ListSource = null;
				}
				FLookupSource.DataSet = null;
				this.Invalidate();
				if (Accept)
				{
					if (ActiveList == DataList)
					{
						TJColumn Column = null;
						TField Field = null;
						TJCustomDBGrid Grid = (TJCustomDBGrid) base.Grid;
						Column = GetColumn();
						Field = this.GetColumn().Field;
						// A column-level lookup (ListSource, KeyField and ListField all set)
						// writes text to the column's field. A field-level lookup writes the raw
						// value into the key field named by Field.KeyFields, after putting the
						// grid's link into edit mode.
						if (Column.ListSource != null && !string.IsNullOrEmpty(Column.KeyField) && !string.IsNullOrEmpty(Column.ListField))
						{
							if (!Variants.VarIsNull(Value) && this.EditCanModify())
							{
								Field.Text = Variants.VarToStr(Value);
							}
						}
						else
						{
							TField LookupField = Field.DataSet.FieldByName(Field.KeyFields);
							if (LookupField.CanModify && Grid.FDataLink.Edit())
							{
								LookupField.Value = Value;
							}
						}
					}
					else if (!Variants.VarIsNull(Value) && this.EditCanModify())
					{
						TJCustomDBGrid Grid = (TJCustomDBGrid) base.Grid;
						TField Field = this.GetColumn().Field;
						Field.Text = Variants.VarToStr(Value);
					}
				}
			}
		}
		
		/// <summary>
		/// The click is handled by the grid.
		/// </summary>
		protected internal override void DoEditButtonClick()
		{
			((TJCustomDBGrid) base.Grid).EditButtonClick();
		}
		
		/// <summary>
		/// Fills the list only when it is not already visible. The two lookup modes are the same
		/// ones CloseUp uses to write the value back. A positive DropDownWidth overrides the list
		/// width after base.DropDown.
		/// </summary>
		protected internal override void DropDown()
		{
			TJColumn Column = GetColumn();
			if (!ListVisible)
			{
				if (ActiveList == FDataList)
				{
					TField Field = null;
					/* try to lookup the non-data field */
					if (Column.ListSource != null && !string.IsNullOrEmpty(Column.KeyField) && !string.IsNullOrEmpty(Column.ListField))
					{
						TField KeyField = Column.Field;
						FDataList.Color = Color;
						FDataList.Font = Font;
						FDataList.RowCount = (int) Column.DropDownRows;
						FLookupSource.DataSet = KeyField.DataSet;
						FDataList.KeyField = Column.FKeyField;
						FDataList.ListField = Column.FListField;
						FDataList.ListSource = Column.FListSource;
						FDataList.KeyValue = KeyField.Value;
					}
					else
					{
						Field = Column.Field;
						FDataList.Color = Color;
						FDataList.Font = Font;
						FDataList.RowCount = (int) Column.DropDownRows;
						FLookupSource.DataSet = Field.LookupDataSet;
						FDataList.KeyField = Field.LookupKeyFields;
						FDataList.ListField = Field.LookupResultField;
						FDataList.ListSource = FLookupSource;
						FDataList.KeyValue = Field.DataSet.FieldByName(Field.KeyFields).Value;
					}
				}
				else if (ActiveList == PickList)
				{
					PickList.Items.Assign(Column.PickList);
					DropDownRows = (int) Column.DropDownRows;
				}
			}
			base.DropDown();
			if (ActiveList == FDataList && Column.DropDownWidth > 0)
			{
				FDataList.Width = (int) Column.DropDownWidth;
			}
		}
		
		/// <summary>
		/// Takes the draw column of the grid's selected column.
		/// </summary>
		protected internal virtual TJColumn GetColumn()
		{
			TJColumn Result = null;
			TJCustomDBGrid Grid = (TJCustomDBGrid) base.Grid;
			Result = Grid.FColumns[Grid.SelectedIndex].FDrawColumn;
			return Result;
		}
		
		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			// When the column has an edit mask and the editor has none, the mask is applied on the
			// first key press. Text and selection are saved before the mask is set and restored
			// after.
			if (!string.IsNullOrEmpty(GetColumn().EditMask) && string.IsNullOrEmpty(EditMask))
			{
				string S = "";
				int P = 0;
				int L = 0;
				S = Text;
				P = SelStart;
				L = SelLength;
				EditMask = GetColumn().EditMask;
				Text = S;
				SelStart = P;
				SelLength = L;
			}
			if (FEditStyle == TJEditStyle.esCheck)
			{
				ushort C = Key;
				// In check style, keys outside VK_PRIOR..VK_DOWN toggle the box and the pending
				// WM_CHAR is removed. Keys inside that range go on to the grid.
				if (Windows.VK_PRIOR > C || C > Windows.VK_DOWN)
				{
					((TJCustomDBGrid) base.Grid).ButtonCheckBoxClick(GetColumn());
					// Removes the pending WM_CHAR so the toggling key is not also typed into the
					// editor.
					JDBGrid.KillMessage(Handle, Messages.WM_CHAR);
				}
				else
				{
					/* Keys: attempt to pass to grid for navigation */
					base.KeyDown(ref Key, Shift);
				}
			}
			else
			{
				base.KeyDown(ref Key, Shift);
			}
		}
		
		/// <summary>
		/// Moves the editor to the grid's FSelectedRect before painting. In check style the whole
		/// client area is removed from the clip region, so base painting draws nothing there.
		/// </summary>
		protected internal override void PaintWindow([HDC] uint DC)
		{
			TRect R = ((TJCustomDBGrid) TComponentHelper.get_Owner(this)).FSelectedRect;
			this.SetBounds(R.Left, R.Top, R.Right - R.Left, R.Bottom - R.Top);
			if (FEditStyle == TJEditStyle.esCheck)
			{
				Windows.ExcludeClipRect(DC, ClientRect.Left, ClientRect.Top, ClientRect.Right, ClientRect.Bottom);
			}
			base.PaintWindow(DC);
		}
		
		/// <summary>
		/// Base contents are refreshed first. The edit style then comes from the grid's current
		/// cell.
		/// </summary>
		protected internal override void UpdateContents()
		{
			TJColumn Column = GetColumn();
			base.UpdateContents();
			TJDBGrid Grid = (TJDBGrid) base.Grid;
			FEditStyle = Grid.GetJEditStyle(Grid.Col, Grid.Row);
			if (FUseDataList)
			{
				// The lookup list is created once, hidden and parented to the editor. ListMouseUp
				// handles its mouse-up.
				if (FDataList == null)
				{
					FDataList = new TPopupDataList(this);
					FDataList.Visible = false;
					FDataList.Parent = this;
					FDataList.OnMouseUp = ListMouseUp;
				}
				ActiveList = FDataList;
			}
			ReadOnly = Column.ReadOnly;
			Font.Assign(Column.Font);
			ImeMode = Column.ImeMode;
			ImeName = Column.ImeName;
			if (!string.IsNullOrEmpty(Column.EditMask))
			{
				EditMask = Column.EditMask;
			}
			// Memo fields show their text only when ShowMemoText is set. A column with no field
			// matches no case.
			switch (Column.Field?.DataType)
			{
			case Borland.Vcl.TFieldType.ftMemo:
			case Borland.Vcl.TFieldType.ftFmtMemo:
				if (Column.ShowMemoText)
				{
					Text = Column.Field.AsString;
				}
				break;
			}
		}
		
		/// <summary>
		/// Re-exposes the base ImeMode and ImeName so UpdateContents can copy them from the column.
		/// </summary>
		protected internal Borland.Vcl.TImeMode ImeMode
		{
			get
			{
				Borland.Vcl.TImeMode Result = base.ImeMode;
				return Result;
			}
			
			set
			{
				base.ImeMode = value;
			}
		}
		
		/// <summary>
		/// Gets the ImeName property value.
		/// </summary>
		/// <value>The ImeName property value.</value>
		[TImeName()]
		protected internal string ImeName
		{
			[return: TImeName()]
			get
			{
				string Result = base.ImeName;
				return Result;
			}
			
			[param: TImeName()]
			set
			{
				base.ImeName = value;
			}
		}
		internal TDBLookupListBox FDataList;
		/// <summary>
		/// When set, UpdateContents makes the lookup list the active list.
		/// </summary>
		internal bool FUseDataList;
		internal TDataSource FLookupSource;
		internal TJEditStyle FEditStyle;
		
		public GridLookupEditList(Component Owner) : base(Owner)
		{
			// The lookup source belongs to the editor. DropDown points it at a dataset and CloseUp
			// detaches it.
			FLookupSource = new TDataSource(this);
			FEditStyle = TJEditStyle.esSimple;
		}
		[Browsable(false)]
		public TDBLookupListBox DataList
		{
			get
			{
				TDBLookupListBox result = FDataList;
				return result;
			}
			
		}
		[Browsable(false)]
		public TJEditStyle EditStyle
		{
			get
			{
				TJEditStyle result = FEditStyle;
				return result;
			}
			
		}
		
		static GridLookupEditList()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JDBGrid).TypeHandle);
		}
		
	}
}
