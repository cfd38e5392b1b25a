using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;

namespace Borland.Vcl
{
	public partial class TBlobField : TField
	{
		public TBlobField() { }
		public void LoadFromFile(string FileName) { throw new NotImplementedException(); }
		public void LoadFromStream(TStream Stream) { throw new NotImplementedException(); }
		public void SaveToFile(string FileName) { throw new NotImplementedException(); }
		public void SaveToStream(TStream Stream) { throw new NotImplementedException(); }
	}
	public partial class TDataLink : System.MarshalByRefObject
	{
		public TDataLink() { }
		public bool Active { get; set; }
		protected internal virtual void ActiveChanged() { throw new NotImplementedException(); }
		public int ActiveRecord { get; set; }
		public bool BOF { get; set; }
		public int BufferCount { get; set; }
		public TDataSet DataSet { get; set; }
		protected internal virtual void DataSetChanged() { throw new NotImplementedException(); }
		protected internal virtual void DataSetScrolled(int Distance) { throw new NotImplementedException(); }
		public TDataSource DataSource { get; set; }
		public virtual void Destroy() { throw new NotImplementedException(); }
		protected internal bool Disposed_;
		public bool Edit() { throw new NotImplementedException(); }
		public bool Editing { get; set; }
		protected internal virtual void EditingChanged() { throw new NotImplementedException(); }
		public bool Eof { get; set; }
		public virtual bool ExecuteAction(TBasicAction Action) { throw new NotImplementedException(); }
		protected internal virtual void FocusControl(TField Field) { throw new NotImplementedException(); }
		protected internal virtual void LayoutChanged() { throw new NotImplementedException(); }
		protected internal virtual int MoveBy(int Distance) { throw new NotImplementedException(); }
		public bool ReadOnly { get; set; }
		protected internal virtual void RecordChanged(TField Field) { throw new NotImplementedException(); }
		public int RecordCount { get; set; }
		public virtual bool UpdateAction(TBasicAction Action) { throw new NotImplementedException(); }
		protected internal virtual void UpdateData() { throw new NotImplementedException(); }
		public bool VisualControl { get; set; }
	}
	public partial class TDataSet : TComponent
	{
		public TDataSet() { }
		public bool Active { get; set; }
		public void Append() { throw new NotImplementedException(); }
		public string Bookmark { get; set; }
		public virtual bool BookmarkValid(IntPtr Bookmark) { throw new NotImplementedException(); }
		public virtual void Cancel() { throw new NotImplementedException(); }
		public bool CanModify { get; set; }
		public void CheckBrowseMode() { throw new NotImplementedException(); }
		public virtual int CompareBookmarks(IntPtr Bookmark1, IntPtr Bookmark2) { throw new NotImplementedException(); }
		public bool ControlsDisabled() { throw new NotImplementedException(); }
		public bool DefaultFields { get; set; }
		public void Delete() { throw new NotImplementedException(); }
		public void DisableControls() { throw new NotImplementedException(); }
		public void Edit() { throw new NotImplementedException(); }
		public void EnableControls() { throw new NotImplementedException(); }
		public TField FieldByName(string FieldName) { throw new NotImplementedException(); }
		public TFieldList FieldList { get; set; }
		public TFields Fields { get; set; }
		public TField FindField(string FieldName) { throw new NotImplementedException(); }
		public void First() { throw new NotImplementedException(); }
		public virtual void GetFieldNames(TStrings List) { throw new NotImplementedException(); }
		public void Insert() { throw new NotImplementedException(); }
		public bool IsEmpty() { throw new NotImplementedException(); }
		public virtual bool IsSequenced() { throw new NotImplementedException(); }
		public bool IsUniDirectional { get; set; }
		public void Last() { throw new NotImplementedException(); }
		public bool Modified { get; set; }
		public bool ObjectView { get; set; }
		public int RecNo { get; set; }
		public int RecordCount { get; set; }
		public TDataSetState State { get; set; }
		public virtual void UpdateCursorPos() { throw new NotImplementedException(); }
	}
	public partial class TDataSetField : TObjectField
	{
		public TDataSetField() { }
		public TDataSet NestedDataSet { get; set; }
	}
	public enum TDataSetState : int { dsInactive, dsBrowse, dsEdit, dsInsert, dsSetKey, dsCalcFields, dsFilter, dsNewValue, dsOldValue, dsCurValue, dsBlockRead, dsInternalCalc, dsOpening }
	public partial class TDataSource : TComponent
	{
		public TDataSource() { }
		public TDataSource(Component AOwner) { }
		public TDataSet DataSet { get; set; }
		public TDataSetState State { get; set; }
	}
	public partial class TDBLookupControl : TCustomControl
	{
		public TDBLookupControl() { }
		public string KeyField { get; set; }
		public object KeyValue { get; set; }
		public string ListField { get; set; }
		public TDataSource ListSource { get; set; }
	}
	public partial class TDBLookupListBox : TDBLookupControl
	{
		public TDBLookupListBox() { }
		public int RowCount { get; set; }
	}
	public partial class TField : TComponent
	{
		public TField() { }
		public TAlignment Alignment { get; set; }
		public bool AsBoolean { get; set; }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public string AsString { get; set; }
		public bool CanModify { get; set; }
		public virtual void Clear() { throw new NotImplementedException(); }
		public TDataSet DataSet { get; set; }
		public TFieldType DataType { get; set; }
		public string DisplayName { get; set; }
		public string DisplayText { get; set; }
		public int DisplayWidth { get; set; }
		public string EditMask { get; set; }
		public TFieldKind FieldKind { get; set; }
		public string FullName { get; set; }
		public int Index { get; set; }
		public bool IsNull { get; set; }
		public virtual bool IsValidChar(char InputChar) { throw new NotImplementedException(); }
		public string KeyFields { get; set; }
		public TDataSet LookupDataSet { get; set; }
		public string LookupKeyFields { get; set; }
		public string LookupResultField { get; set; }
		public TFieldSetTextEvent OnSetText { get; set; }
		public TObjectField ParentField { get; set; }
		public bool ReadOnly { get; set; }
		public int Size { get; set; }
		public string Text { get; set; }
		public object Value { get; set; }
		public bool Visible { get; set; }
	}
	public enum TFieldKind : int { fkData, fkCalculated, fkLookup, fkInternalCalc, fkAggregate }
	public partial class TFieldList : System.MarshalByRefObject
	{
		public TFieldList() { }
		public int Count { get; set; }
		public TField get_Fields(int Index) { throw new NotImplementedException(); }
		public int IndexOfObject(object AObject) { throw new NotImplementedException(); }
		[System.Runtime.CompilerServices.IndexerName("Item")] public TField this[int Index] { get => throw new NotImplementedException(); }
	}
	public partial class TFields : System.MarshalByRefObject
	{
		public TFields() { }
		public int Count { get; set; }
		public TField get_Fields(int Index) { throw new NotImplementedException(); }
	}
	public delegate void TFieldSetTextEvent(TField Sender, string Text);
	public enum TFieldType : int { ftUnknown, ftString, ftSmallint, ftInteger, ftWord, ftBoolean, ftFloat, ftCurrency, ftBCD, ftDate, ftTime, ftDateTime, ftBytes, ftVarBytes, ftAutoInc, ftBlob, ftMemo, ftGraphic, ftFmtMemo, ftParadoxOle, ftDBaseOle, ftTypedBinary, ftCursor, ftFixedChar, ftWideString, ftLargeint, ftADT, ftArray, ftReference, ftDataSet, ftOraBlob, ftOraClob, ftVariant, ftInterface, ftIDispatch, ftGuid, ftTimeStamp, ftFMTBcd }
	public partial class TGraphicField : TBlobField
	{
		public TGraphicField() { }
	}
	public partial class TObjectField : TField
	{
		public TObjectField() { }
		public TFields Fields { get; set; }
	}
	public partial class TPopupDataList : TDBLookupListBox
	{
		public TPopupDataList() { }
		public TPopupDataList(Component AOwner) { }
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Db
	{
		public static void DatabaseError(string Message, Component Component) { throw new NotImplementedException(); }
	}
	public static partial class DBConsts
	{
		public static string SDataSetUnidirectional { get; set; }
		public static string SDeleteMultipleRecordsQuestion { get; set; }
		public static string SDeleteRecordQuestion { get; set; }
	}
	public static partial class DBCtrls
	{
		public static bool OkToChangeFieldAlignment(TField AField, TAlignment Alignment) { throw new NotImplementedException(); }
	}
}

