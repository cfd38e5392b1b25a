// Stand-in for VCL.NET's DB unit: an in-memory TDataSet, the TField family, TDataSource and TDataLink with VCL's record buffer and notifications.
//
// Building a dataset (tests and the example):
//   var ds = new TDataSet(owner);                                   // owner may be null
//   TField id = ds.AddField("ID", TFieldType.ftInteger);            // TIntegerField
//   ds.AddField("Name", TFieldType.ftString, 20);                   // TStringField, Size 20
//   ds.AddField("Price", TFieldType.ftFloat);                       // TFloatField
//   ds.AddField("Done", TFieldType.ftBoolean);                      // TBooleanField
//   ds.AddField("Notes", TFieldType.ftMemo);                        // TMemoField
//   ds.AddField("Photo", TFieldType.ftGraphic);                     // TGraphicField (ftBlob: TBlobField)
//   var adt = (TObjectField)ds.AddField("Addr", TFieldType.ftADT);  // object field; children:
//   ds.AddChildField(adt, "City", TFieldType.ftString, 10);         //   FullName "Addr.City"
//   var det = (TDataSetField)ds.AddField("Items", TFieldType.ftDataSet); // det.NestedDataSet is a TDataSet of its own
//   ds.AddLookupField("Country", TFieldType.ftString, 20, countries, "CountryID", "ID", "Name");
//   ds.Open();
//   ds.AppendRecord(1, "a", 1.5, true, null, null, "Paris");        // values in FieldList order over the
//                                                                   // value fields (data fields that are not object fields)
// Records are held in memory; a record's bookmark is its id as text ("1", "2", ... in creation order).
// Fields can also be made with `new TIntegerField(owner) { FieldName = "ID", DataSet = ds }`.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Math = System.Math;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace Borland.Vcl
{
	/// <summary>
	/// Keeps a dataset's records in memory and routes every navigation, edit and field change as a
	/// TDataEvent from TDataSet through each attached TDataSource to its TDataLinks. The dataset's
	/// record-buffer window (FBufStart, FBufferCount, FActiveRecord) and each active link's
	/// FFirstRecord are shifted together, so a link reads the row it expects after a scroll, a
	/// resize or an insert.
	/// </summary>
	public enum TDataSetState : int { dsInactive, dsBrowse, dsEdit, dsInsert, dsSetKey, dsCalcFields, dsFilter, dsNewValue, dsOldValue, dsCurValue, dsBlockRead, dsInternalCalc, dsOpening }
	public enum TDataEvent : int { deFieldChange, deRecordChange, deDataSetChange, deDataSetScroll, deLayoutChange, deUpdateRecord, deUpdateState, deCheckBrowseMode, dePropertyChange, deFieldListChange, deFocusControl, deParentScroll }
	public enum TFieldKind : int { fkData, fkCalculated, fkLookup, fkInternalCalc, fkAggregate }
	public enum TFieldType : int { ftUnknown, ftString, ftSmallint, ftInteger, ftWord, ftBoolean, ftFloat, ftCurrency, ftBCD, ftDate, ftTime, ftDateTime, ftBytes, ftVarBytes, ftAutoInc, ftBlob, ftMemo, ftGraphic, ftFmtMemo, ftParadoxOle, ftDBaseOle, ftTypedBinary, ftCursor, ftFixedChar, ftWideString, ftLargeint, ftADT, ftArray, ftReference, ftDataSet, ftOraBlob, ftOraClob, ftVariant, ftInterface, ftIDispatch, ftGuid, ftTimeStamp, ftFMTBcd }
	[Flags] public enum TLocateOptions : int { loCaseInsensitive = 1, loPartialKey = 2 }
	public delegate void TFieldSetTextEvent(TField Sender, string Text);

	public class EDatabaseError : Exception
	{
		public EDatabaseError(string Msg) : base(Msg) { }
	}

	// One record: a stable id (the bookmark) and one value slot per field.
	internal sealed class TDbRecord
	{
		public int Id;
		public object[] Values;
		public object Get(int Slot) => Slot >= 0 && Slot < Values.Length ? Values[Slot] : null;
		public void Set(int Slot, object Value)
		{
			if (Slot >= Values.Length) Array.Resize(ref Values, Slot + 1);
			Values[Slot] = Value;
		}
	}

	public partial class TDataSet : TComponent
	{
		internal readonly List<TDbRecord> FRecs = new List<TDbRecord>();
		// Order key per record id (kept after a delete) so CompareBookmarks follows dataset order.
		internal readonly Dictionary<int, double> FOrder = new Dictionary<int, double>();
		internal int FNextId = 1;
		internal int FSlotCount;
		internal readonly TFields FFields;
		internal readonly TFieldList FFieldList = new TFieldList();
		internal readonly List<TDataSource> FDataSources = new List<TDataSource>();
		internal bool FActive, FModified, FBOF = true, FEOF = true, FObjectView;
		internal TDataSetState FState;
		// Record buffer as VCL's: a window of FBufferCount records starting at record index FBufStart.
		internal int FBufStart, FBufferCount = 1, FActiveRecord;
		internal int FDisableCount;
		internal TDataSetState FDisableState;
		internal TDataEvent FEnableEvent;
		internal TDbRecord FEditRec;
		internal object[] FOldValues;

		public TDataSet() : this(null) { }
		public TDataSet(Component AOwner) : base(AOwner) { FFields = new TFields(); }

		// ---- building ----
		public TField AddField(string FieldName, TFieldType DataType, int Size = 0) => AddChildField(null, FieldName, DataType, Size);

		public TField AddChildField(TObjectField Parent, string FieldName, TFieldType DataType, int Size = 0)
		{
			TField f = CreateField(DataType);
			f.FFieldName = FieldName;
			f.FDataType = DataType;
			f.FSize = Size == 0 && f is TStringField ? 20 : Size;
			if (f is TDataSetField df) df.FNestedDataSet = new TDataSet(null);
			BindField(f, Parent);
			return f;
		}

		public TField AddLookupField(string FieldName, TFieldType DataType, int Size, TDataSet LookupDataSet, string KeyFields, string LookupKeyFields, string LookupResultField)
		{
			TField f = AddField(FieldName, DataType, Size);
			f.FFieldKind = TFieldKind.fkLookup;
			f.LookupDataSet = LookupDataSet;
			f.KeyFields = KeyFields;
			f.LookupKeyFields = LookupKeyFields;
			f.LookupResultField = LookupResultField;
			return f;
		}

		internal TField CreateField(TFieldType DataType)
		{
			switch (DataType)
			{
				case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftWideString: case TFieldType.ftGuid: return new TStringField(this);
				case TFieldType.ftSmallint: case TFieldType.ftInteger: case TFieldType.ftWord: case TFieldType.ftAutoInc: case TFieldType.ftLargeint: return new TIntegerField(this);
				case TFieldType.ftFloat: case TFieldType.ftCurrency: case TFieldType.ftBCD: case TFieldType.ftFMTBcd: return new TFloatField(this);
				case TFieldType.ftBoolean: return new TBooleanField(this);
				case TFieldType.ftMemo: case TFieldType.ftFmtMemo: case TFieldType.ftOraClob: return new TMemoField(this);
				case TFieldType.ftGraphic: return new TGraphicField(this);
				case TFieldType.ftBlob: case TFieldType.ftBytes: case TFieldType.ftVarBytes: case TFieldType.ftTypedBinary: case TFieldType.ftParadoxOle:
				case TFieldType.ftDBaseOle: case TFieldType.ftOraBlob: return new TBlobField(this);
				case TFieldType.ftADT: case TFieldType.ftArray: return new TObjectField(this);
				case TFieldType.ftDataSet: return new TDataSetField(this);
				default: return new TField(this);
			}
		}

		internal void BindField(TField f, TObjectField Parent)
		{
			f.FDataSet = this;
			f.FParentField = Parent;
			f.FSlot = FSlotCount++;
			f.FOwnerList = Parent != null ? Parent.Fields : FFields;
			f.FOwnerList.FList.Add(f);
			FieldsChanged();
		}

		internal void UnbindField(TField f)
		{
			f.FOwnerList?.FList.Remove(f);
			f.FOwnerList = null;
			f.FDataSet = null;
			FieldsChanged();
		}

		// FieldList is all fields, nested ones right after their parent.
		internal void FieldsChanged()
		{
			FFieldList.FList.Clear();
			void AddAll(TFields fs) { foreach (TField f in fs.FList) { FFieldList.FList.Add(f); if (f is TObjectField o && !(f is TDataSetField)) AddAll(o.Fields); } }
			AddAll(FFields);
			if (FActive) DataEvent(TDataEvent.deLayoutChange, 0);
		}

		// The fields AppendRecord fills, in order.
		internal List<TField> ValueFields()
		{
			var l = new List<TField>();
			foreach (TField f in FFieldList.FList) if (f.FFieldKind == TFieldKind.fkData && !(f is TObjectField)) l.Add(f);
			return l;
		}

		internal TDbRecord NewRecord() => new TDbRecord { Id = FNextId++, Values = new object[FSlotCount] };

		public void AppendRecord(params object[] values)
		{
			if (FActive) CheckBrowseMode();
			TDbRecord r = NewRecord();
			List<TField> vf = ValueFields();
			for (int i = 0; i < vf.Count && values != null && i < values.Length; i++) r.Set(vf[i].FSlot, vf[i].ConvertValue(values[i]));
			PlaceRecord(r, FRecs.Count);
			if (FActive)
			{
				SetWindow(FRecs.Count - FBufferCount, FRecs.Count - 1);
				FBOF = false; FEOF = false;
				DataEvent(TDataEvent.deDataSetChange, 0);
			}
		}

		internal void PlaceRecord(TDbRecord r, int Index)
		{
			double prev = Index > 0 ? FOrder[FRecs[Index - 1].Id] : 0;
			FOrder[r.Id] = Index < FRecs.Count ? (prev + FOrder[FRecs[Index].Id]) / 2 : prev + 1;
			FRecs.Insert(Index, r);
		}

		// ---- buffer ----
		internal int BufRecordCount => FActive ? Math.Max(0, Math.Min(FBufferCount, FRecs.Count - FBufStart)) : 0;
		internal int CurIndex => FBufStart + FActiveRecord;
		internal TDbRecord ActiveRec
		{
			get
			{
				if (!FActive || FActiveRecord < 0 || FActiveRecord >= BufRecordCount) return null;
				return FRecs[FBufStart + FActiveRecord];
			}
		}

		// Puts record Cur inside a full-as-possible window near Start; returns how far the window start moved.
		internal int SetWindow(int Start, int Cur)
		{
			int old = FBufStart, total = FRecs.Count;
			if (total == 0) { FBufStart = 0; FActiveRecord = 0; return -old; }
			Cur = Math.Max(0, Math.Min(Cur, total - 1));
			Start = Math.Min(Start, Cur);
			Start = Math.Max(Start, Cur - FBufferCount + 1);
			Start = Math.Max(0, Math.Min(Start, total - FBufferCount));
			FBufStart = Start;
			FActiveRecord = Cur - Start;
			return Start - old;
		}

		// Keeps the current record at its buffer row where possible (VCL's Resync([])).
		internal void Resync(bool Center)
		{
			int cur = CurIndex;
			SetWindow(Center ? cur - (FBufferCount - 1) / 2 : FBufStart, cur);
		}

		internal void AdjustFirstRecord(int Delta)
		{
			if (Delta == 0) return;
			foreach (TDataLink l in AllLinks()) if (l.FActive) l.FFirstRecord = Math.Max(0, l.FFirstRecord + Delta);
		}

		internal List<TDataLink> AllLinks()
		{
			var l = new List<TDataLink>();
			foreach (TDataSource s in FDataSources) l.AddRange(s.FDataLinks);
			return l;
		}

		internal void UpdateBufferCount()
		{
			int max = 1;
			foreach (TDataLink l in AllLinks()) if (l.FBufferCount > max) max = l.FBufferCount;
			SetBufferCount(max);
		}

		// As VCL: shrinking drops rows before the lowest link window; growing fetches next records, then prior ones.
		internal void SetBufferCount(int Value)
		{
			if (FBufferCount == Value) return;
			if (!FActive) { FBufferCount = Value; return; }
			if (FBufferCount > Value && BufRecordCount > 0)
			{
				int delta = FActiveRecord;
				foreach (TDataLink l in AllLinks()) if (l.FActive && l.FFirstRecord < delta) delta = l.FFirstRecord;
				FBufStart += delta;
				FActiveRecord -= delta;
				AdjustFirstRecord(-delta);
			}
			FBufferCount = Value;
			int prior = Math.Min(FBufStart, FBufferCount - BufRecordCount);
			if (prior > 0)
			{
				FBufStart -= prior;
				FActiveRecord += prior;
				AdjustFirstRecord(prior);
			}
		}

		// ---- events ----
		internal void DataEvent(TDataEvent Event, int Info, TField Field = null)
		{
			if (Event == TDataEvent.deFieldChange && Field != null && Field.FFieldKind == TFieldKind.fkData && IsEditState) FModified = true;
			if (FDisableCount == 0)
			{
				foreach (TDataSource s in FDataSources.ToArray()) s.DataEvent(Event, Info, Field);
			}
			else if ((Event == TDataEvent.deUpdateState && FState == TDataSetState.dsInactive) || Event == TDataEvent.deLayoutChange)
				FEnableEvent = TDataEvent.deLayoutChange;
		}

		internal void SetState(TDataSetState Value)
		{
			if (FState == Value) return;
			FState = Value;
			FModified = false;
			DataEvent(TDataEvent.deUpdateState, 0);
		}

		internal bool IsEditState => FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert;

		internal void AddDataSource(TDataSource s) { if (!FDataSources.Contains(s)) FDataSources.Add(s); UpdateBufferCount(); }
		internal void RemoveDataSource(TDataSource s) { FDataSources.Remove(s); UpdateBufferCount(); }

		public void DisableControls()
		{
			if (FDisableCount == 0) { FDisableState = FState; FEnableEvent = TDataEvent.deDataSetChange; }
			FDisableCount++;
		}

		public void EnableControls()
		{
			if (FDisableCount == 0) return;
			if (--FDisableCount == 0)
			{
				if (FDisableState != FState) DataEvent(TDataEvent.deUpdateState, 0);
				if (FDisableState != TDataSetState.dsInactive && FState != TDataSetState.dsInactive) DataEvent(FEnableEvent, 0);
			}
		}

		public bool ControlsDisabled() => FDisableCount != 0;

		// ---- open/close ----
		public bool Active { get => FActive; set { if (value) Open(); else Close(); } }

		public void Open()
		{
			if (FActive) return;
			FActive = true;
			FBufStart = 0; FActiveRecord = 0;
			int max = 1;
			foreach (TDataLink l in AllLinks()) if (l.FBufferCount > max) max = l.FBufferCount;
			FBufferCount = max;
			FBOF = true; FEOF = FRecs.Count == 0;
			SetState(TDataSetState.dsBrowse);
		}

		public void Close()
		{
			if (!FActive) return;
			if (IsEditState) DiscardEdit();
			FActive = false;
			FBufStart = 0; FActiveRecord = 0;
			SetState(TDataSetState.dsInactive);
		}

		internal void CheckActive() { if (!FActive) Db.DatabaseError(DBConsts.SDataSetClosed, this); }

		// ---- navigation ----
		public bool Bof => FBOF;
		public bool Eof => FEOF;
		public bool IsEmpty() => BufRecordCount == 0;
		public virtual bool IsSequenced() => true;
		/// <summary>
		/// This stub only stores the flag, and no navigation method here reads it. In VCL the
		/// property is read-only to users, and a unidirectional dataset raises an error on backward
		/// moves such as Last.
		/// </summary>
		public bool IsUniDirectional { get; set; }
		/// <summary>
		/// This stub always returns true. VCL reports true only when the dataset created its fields
		/// itself when it was opened.
		/// </summary>
		public bool DefaultFields => true;
		public bool ObjectView { get => FObjectView; set => FObjectView = value; }
		public int RecordCount => FRecs.Count - (FState == TDataSetState.dsInsert && FEditRec != null ? 1 : 0);
		public TDataSetState State => FState;
		public bool Modified => FModified;
		public bool CanModify => true;
		/// <summary>
		/// The body is empty in this stub because the records are plain list entries. VCL's version
		/// positions the underlying cursor on the active buffer record.
		/// </summary>
		public virtual void UpdateCursorPos() { }

		public void First()
		{
			CheckBrowseMode();
			SetWindow(0, 0);
			FBOF = true; FEOF = FRecs.Count == 0;
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		public void Last()
		{
			CheckBrowseMode();
			SetWindow(FRecs.Count - FBufferCount, FRecs.Count - 1);
			FEOF = true; FBOF = FRecs.Count == 0;
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		public void Next() => MoveBy(1);

		public int MoveBy(int Distance)
		{
			CheckBrowseMode();
			if (!((Distance > 0 && !FEOF) || (Distance < 0 && !FBOF))) return 0;
			FBOF = false; FEOF = false;
			int total = FRecs.Count, cur = CurIndex, target = cur + Distance;
			if (target > total - 1) { FEOF = true; target = total - 1; }
			if (target < 0) { FBOF = true; target = 0; }
			if (total == 0) { FBOF = FEOF = true; return 0; }
			int start = FBufStart;
			if (target >= FBufStart + FBufferCount) start = target - FBufferCount + 1;
			else if (target < FBufStart) start = target;
			int shift = SetWindow(start, target);
			DataEvent(TDataEvent.deDataSetScroll, -shift);
			return target - cur;
		}

		public int RecNo
		{
			get => ActiveRec == null ? -1 : CurIndex + 1;
			set
			{
				CheckBrowseMode();
				if (value == RecNo || FRecs.Count == 0) return;
				int cur = Math.Max(0, Math.Min(value - 1, FRecs.Count - 1));
				SetWindow(cur - (FBufferCount - 1) / 2, cur);
				FBOF = false; FEOF = false;
				DataEvent(TDataEvent.deDataSetChange, 0);
			}
		}

		internal int IndexOfId(int Id) => FRecs.FindIndex(r => r.Id == Id);

		internal void GotoIndex(int Index)
		{
			SetWindow(Index - (FBufferCount - 1) / 2, Index);
			FBOF = false; FEOF = false;
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		// ---- bookmarks ----
		public string Bookmark
		{
			get => FState == TDataSetState.dsInsert && ActiveRec == FEditRec || ActiveRec == null ? "" : ActiveRec.Id.ToString(CultureInfo.InvariantCulture);
			set
			{
				CheckBrowseMode();
				int i = int.TryParse(value, out int id) ? IndexOfId(id) : -1;
				if (i < 0) Db.DatabaseError(DBConsts.SRecordNotFound, this);
				GotoIndex(i);
			}
		}

		static string MarkText(IntPtr p) => p == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(p) ?? "";

		public virtual bool BookmarkValid(IntPtr Bookmark)
		{
			string s = MarkText(Bookmark);
			return FActive && int.TryParse(s, out int id) && IndexOfId(id) >= 0 && !(FState == TDataSetState.dsInsert && FEditRec != null && FEditRec.Id == id);
		}

		public virtual int CompareBookmarks(IntPtr Bookmark1, IntPtr Bookmark2)
		{
			string a = MarkText(Bookmark1), b = MarkText(Bookmark2);
			if (a == "" || b == "") return a == b ? 0 : a == "" ? -1 : 1;
			int.TryParse(a, out int ia); int.TryParse(b, out int ib);
			double ka = FOrder.TryGetValue(ia, out double x) ? x : ia, kb = FOrder.TryGetValue(ib, out double y) ? y : ib;
			return ka < kb ? -1 : ka > kb ? 1 : 0;
		}

		/// <summary>
		/// This stub matches a single key field only. A semicolon-separated list of names makes
		/// FieldByName raise "not found", while VCL datasets accept several key fields with an
		/// array of values.
		/// </summary>
		public bool Locate(string KeyFields, object KeyValues, TLocateOptions Options = 0)
		{
			CheckBrowseMode();
			TField f = FieldByName(KeyFields);
			int i = FRecs.FindIndex(r => TField.SameValue(f.GetRecValue(r), KeyValues, Options));
			if (i < 0) return false;
			GotoIndex(i);
			return true;
		}

		// Value of ResultFields in the first record whose KeyFields value equals KeyValues (null if none).
		public object Lookup(string KeyFields, object KeyValues, string ResultFields)
		{
			TField k = FindField(KeyFields), res = FindField(ResultFields);
			if (k == null || res == null) return null;
			foreach (TDbRecord r in FRecs) if (TField.SameValue(k.GetRecValue(r), KeyValues, 0)) return res.GetRecValue(r);
			return null;
		}

		// ---- editing ----
		internal void CheckCanModify() { if (!CanModify) Db.DatabaseError(DBConsts.SDataSetReadOnly, this); }

		public void Edit()
		{
			if (IsEditState) return;
			CheckActive();
			if (BufRecordCount == 0) { Insert(); return; }
			CheckBrowseMode();
			CheckCanModify();
			FEditRec = ActiveRec;
			FOldValues = (object[])FEditRec.Values.Clone();
			SetState(TDataSetState.dsEdit);
			DataEvent(TDataEvent.deRecordChange, 0);
		}

		public void Insert() => InsertAt(false);
		public void Append() => InsertAt(true);

		internal void InsertAt(bool AtEnd)
		{
			CheckActive();
			CheckBrowseMode();
			CheckCanModify();
			TDbRecord r = NewRecord();
			int at = AtEnd || FRecs.Count == 0 ? FRecs.Count : CurIndex;
			PlaceRecord(r, at);
			if (AtEnd) { SetWindow(FRecs.Count - FBufferCount, at); FBOF = false; FEOF = true; }
			else SetWindow(FBufStart, at);
			FEditRec = r;
			FOldValues = null;
			SetState(TDataSetState.dsInsert);
			FModified = false;
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		public void UpdateRecord()
		{
			if (!IsEditState) Db.DatabaseError(DBConsts.SNotEditing, this);
			DataEvent(TDataEvent.deUpdateRecord, 0);
		}

		/// <summary>
		/// This stub fires no BeforePost or AfterPost event, whereas VCL's Post calls both around
		/// the internal post.
		/// </summary>
		public virtual void Post()
		{
			CheckActive();
			if (!IsEditState) return;
			UpdateRecord();
			DataEvent(TDataEvent.deCheckBrowseMode, 0);
			FEditRec = null; FOldValues = null;
			SetState(TDataSetState.dsBrowse);
			Resync(false);
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		// Drops a pending insert or restores the edited record.
		internal void DiscardEdit()
		{
			if (FState == TDataSetState.dsInsert && FEditRec != null)
			{
				int i = FRecs.IndexOf(FEditRec);
				if (i >= 0) FRecs.RemoveAt(i);
				SetWindow(FBufStart, Math.Min(CurIndex, FRecs.Count - 1));
				if (FRecs.Count == 0) FBOF = FEOF = true;
			}
			else if (FEditRec != null && FOldValues != null) FEditRec.Values = FOldValues;
			FEditRec = null; FOldValues = null;
		}

		public virtual void Cancel()
		{
			if (!IsEditState) return;
			DataEvent(TDataEvent.deCheckBrowseMode, 0);
			DiscardEdit();
			SetState(TDataSetState.dsBrowse);
			Resync(false);
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		public void Delete()
		{
			CheckActive();
			if (FState == TDataSetState.dsInsert) { Cancel(); return; }
			if (BufRecordCount == 0) Db.DatabaseError(DBConsts.SDataSetEmpty, this);
			CheckCanModify();
			DataEvent(TDataEvent.deCheckBrowseMode, 0);
			FEditRec = null; FOldValues = null;
			int cur = CurIndex;
			FRecs.RemoveAt(cur);
			SetState(TDataSetState.dsBrowse);
			SetWindow(FBufStart, Math.Min(cur, FRecs.Count - 1));
			if (FRecs.Count == 0) FBOF = FEOF = true;
			DataEvent(TDataEvent.deDataSetChange, 0);
		}

		// As VCL: a pending edit is posted when modified, else cancelled (an untouched inserted record goes away).
		public void CheckBrowseMode()
		{
			CheckActive();
			DataEvent(TDataEvent.deCheckBrowseMode, 0);
			if (IsEditState)
			{
				UpdateRecord();
				if (FModified) Post(); else Cancel();
			}
		}

		// ---- fields ----
		public TFields Fields => FFields;
		public TFieldList FieldList => FFieldList;

		public TField FindField(string FieldName)
		{
			if (string.IsNullOrEmpty(FieldName)) return null;
			foreach (TField f in FFieldList.FList) if (string.Equals(f.FullName, FieldName, StringComparison.OrdinalIgnoreCase)) return f;
			foreach (TField f in FFieldList.FList) if (string.Equals(f.FFieldName, FieldName, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		public TField FieldByName(string FieldName)
		{
			TField f = FindField(FieldName);
			if (f == null) Db.DatabaseError(string.Format(DBConsts.SFieldNotFound, FieldName), this);
			return f;
		}

		public virtual void GetFieldNames(TStrings List)
		{
			foreach (TField f in FFieldList.FList) List.Add(f.FullName);
		}

		public override void Destroy()
		{
			if (FActive) Close();
			foreach (TDataSource s in FDataSources.ToArray()) s.DataSet = null;
			base.Destroy();
		}
	}

	public partial class TFields : System.MarshalByRefObject
	{
		internal readonly List<TField> FList = new List<TField>();
		public TFields() { }
		public int Count => FList.Count;
		public TField get_Fields(int Index) => FList[Index];
	}

	public partial class TFieldList : System.MarshalByRefObject
	{
		internal readonly List<TField> FList = new List<TField>();
		public TFieldList() { }
		public int Count => FList.Count;
		public TField get_Fields(int Index) => FList[Index];
		public int IndexOfObject(object AObject) => AObject is TField f ? FList.IndexOf(f) : -1;
		[System.Runtime.CompilerServices.IndexerName("Item")] public TField this[int Index] => FList[Index];
	}

	public partial class TField : TComponent
	{
		internal TDataSet FDataSet;
		internal TFields FOwnerList;
		internal TObjectField FParentField;
		internal int FSlot = -1;
		internal string FFieldName = "", FEditMask = "";
		internal TFieldType FDataType;
		internal TFieldKind FFieldKind;
		internal int FSize, FDisplayWidth = -1;
		internal bool FReadOnly, FVisible = true, FAlignmentSet;
		internal TAlignment FAlignment;

		public TField() : this(null) { }
		public TField(Component AOwner) : base(AOwner) { }

		public TDataSet DataSet
		{
			get => FDataSet;
			set
			{
				if (value == FDataSet) return;
				FDataSet?.UnbindField(this);
				if (value != null)
				{
					if (FDataType == TFieldType.ftUnknown) FDataType = DefaultType();
					value.BindField(this, null);
				}
			}
		}
		internal virtual TFieldType DefaultType() => TFieldType.ftUnknown;

		public string FieldName { get => FFieldName; set { FFieldName = value ?? ""; } }
		public TFieldType DataType => FDataType;
		public TFieldKind FieldKind { get => FFieldKind; set => FFieldKind = value; }
		public int Size { get => FSize; set => FSize = value; }
		public TObjectField ParentField => FParentField;
		public string FullName => FParentField == null ? FFieldName : FParentField.FullName + "." + FFieldName;
		/// <summary>
		/// This stub has no DisplayLabel, so this always returns the bare field name. VCL returns
		/// DisplayLabel when one is set.
		/// </summary>
		public string DisplayName => FFieldName;
		public int DisplayWidth { get => FDisplayWidth >= 0 ? FDisplayWidth : DefaultWidth(); set { FDisplayWidth = value; PropertyChanged(true); } }
		internal virtual int DefaultWidth() => 10;
		public TAlignment Alignment { get => FAlignmentSet ? FAlignment : DefaultAlignment(); set { FAlignment = value; FAlignmentSet = true; PropertyChanged(false); } }
		internal virtual TAlignment DefaultAlignment() => TAlignment.taLeftJustify;
		public bool Visible { get => FVisible; set { if (FVisible != value) { FVisible = value; PropertyChanged(true); } } }
		public bool ReadOnly { get => FReadOnly; set { FReadOnly = value; PropertyChanged(false); } }
		public string EditMask { get => FEditMask; set { FEditMask = value ?? ""; PropertyChanged(false); } }
		public TFieldSetTextEvent OnSetText { get; set; }

		public string KeyFields { get; set; } = "";
		public TDataSet LookupDataSet { get; set; }
		public string LookupKeyFields { get; set; } = "";
		public string LookupResultField { get; set; } = "";

		// As VCL's TField.PropertyChanged: display changes reach the links as a layout or data change.
		internal void PropertyChanged(bool LayoutAffected)
		{
			if (FDataSet != null && FDataSet.FActive) FDataSet.DataEvent(LayoutAffected ? TDataEvent.deLayoutChange : TDataEvent.deDataSetChange, 0);
		}

		public int Index
		{
			get => FOwnerList != null ? FOwnerList.FList.IndexOf(this) : -1;
			set
			{
				if (FOwnerList == null) return;
				List<TField> l = FOwnerList.FList;
				int v = Math.Max(0, Math.Min(value, l.Count - 1)), cur = l.IndexOf(this);
				if (v == cur) return;
				l.RemoveAt(cur);
				l.Insert(v, this);
				FDataSet.FieldsChanged();
			}
		}

		public bool CanModify => !FReadOnly && FDataSet != null && FDataSet.CanModify && (FFieldKind == TFieldKind.fkData || FFieldKind == TFieldKind.fkLookup);

		// ---- values ----
		internal virtual object GetRecValue(TDbRecord r)
		{
			if (r == null) return null;
			if (FFieldKind == TFieldKind.fkLookup)
			{
				if (LookupDataSet == null || FDataSet == null) return null;
				TField k = FDataSet.FindField(KeyFields);
				object key = k?.GetRecValue(r);
				return key == null ? null : LookupDataSet.Lookup(LookupKeyFields, key, LookupResultField);
			}
			return r.Get(FSlot);
		}

		public object Value
		{
			get => GetRecValue(FDataSet?.ActiveRec);
			set => SetData(value);
		}

		internal void SetData(object v)
		{
			if (FDataSet == null) Db.DatabaseError(string.Format(DBConsts.SDataSetMissing, DisplayName), this);
			if (!FDataSet.IsEditState) Db.DatabaseError(DBConsts.SNotEditing, FDataSet);
			if (FReadOnly) Db.DatabaseError(string.Format(DBConsts.SFieldReadOnly, DisplayName), this);
			if (FFieldKind == TFieldKind.fkLookup)
			{
				// A lookup field is written through its key field.
				object key = v == null || LookupDataSet == null ? null : LookupDataSet.Lookup(LookupResultField, v, LookupKeyFields);
				FDataSet.FieldByName(KeyFields).Value = key;
				return;
			}
			if (FFieldKind != TFieldKind.fkData) Db.DatabaseError(string.Format(DBConsts.SFieldReadOnly, DisplayName), this);
			FDataSet.FEditRec.Set(FSlot, ConvertValue(v));
			FDataSet.DataEvent(TDataEvent.deFieldChange, 0, this);
		}

		// Brings a value to this field's own type (string, int, double, bool, ...).
		internal virtual object ConvertValue(object v) => v is DBNull ? null : v;

		public bool IsNull => Value == null;
		public virtual void Clear() => Value = null;

		public string AsString { get => GetAsString(); set => SetAsString(value); }
		internal virtual string GetAsString() => Value == null ? "" : Convert.ToString(Value, CultureInfo.InvariantCulture);
		internal virtual void SetAsString(string s) => Value = s;

		public bool AsBoolean
		{
			get { object v = Value; return v != null && (v is string s ? TBooleanField.ParseBool(s, this) : Convert.ToBoolean(v, CultureInfo.InvariantCulture)); }
			set => Value = ConvertValue(value);
		}

		// Text is the edit text, DisplayText the cell text.
		public string Text
		{
			get => GetText(false);
			set { if (OnSetText != null) OnSetText(this, value); else SetAsString(value); }
		}
		public string DisplayText => GetText(true);
		internal virtual string GetText(bool Display) => GetAsString();

		public virtual bool IsValidChar(char InputChar) => true;


		public virtual void Assign(MarshalByRefObject Source)
		{
			if (Source is TField f) Value = f.Value;
			else if (Source == null) Clear();
			else throw new InvalidCastException("Cannot assign a " + Source.GetType().Name + " to a " + GetType().Name);
		}

		internal static bool SameValue(object a, object b, TLocateOptions Options)
		{
			if (a == null || b == null || a is DBNull || b is DBNull) return (a == null || a is DBNull) && (b == null || b is DBNull);
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
			string sa = Convert.ToString(a, CultureInfo.InvariantCulture), sb = Convert.ToString(b, CultureInfo.InvariantCulture);
			StringComparison c = (Options & TLocateOptions.loCaseInsensitive) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return (Options & TLocateOptions.loPartialKey) != 0 ? sa.StartsWith(sb, c) : string.Equals(sa, sb, c);
		}
		internal static bool IsNumber(object v) => v is int || v is long || v is short || v is double || v is float || v is decimal || v is byte || v is uint || v is ushort;

		public override void Destroy()
		{
			FDataSet?.UnbindField(this);
			base.Destroy();
		}
	}

	public partial class TStringField : TField
	{
		public TStringField() : this(null) { }
		public TStringField(Component AOwner) : base(AOwner) { FSize = 20; }
		internal override TFieldType DefaultType() => TFieldType.ftString;
		internal override int DefaultWidth() => FSize;
		internal override object ConvertValue(object v) => v == null || v is DBNull ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	public partial class TNumericField : TField
	{
		public TNumericField() : this(null) { }
		public TNumericField(Component AOwner) : base(AOwner) { }
		internal override TAlignment DefaultAlignment() => TAlignment.taRightJustify;
		public override bool IsValidChar(char InputChar) => InputChar == '+' || InputChar == '-' || (InputChar >= '0' && InputChar <= '9');
		internal override void SetAsString(string s) { if (string.IsNullOrEmpty(s)) Clear(); else Value = ConvertValue(s); }
	}

	public partial class TIntegerField : TNumericField
	{
		public TIntegerField() : this(null) { }
		public TIntegerField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftInteger;
		internal override object ConvertValue(object v)
		{
			if (v == null || v is DBNull) return null;
			if (v is string s)
			{
				if (s.Trim() == "") return null;
				if (!int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
					Db.DatabaseError(string.Format(DBConsts.SInvalidIntValue, s, DisplayName), this);
				return i;
			}
			return Convert.ToInt32(v, CultureInfo.InvariantCulture);
		}
	}

	public partial class TFloatField : TNumericField
	{
		public TFloatField() : this(null) { }
		public TFloatField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftFloat;
		public override bool IsValidChar(char InputChar) => base.IsValidChar(InputChar) || InputChar == '.' || InputChar == 'E' || InputChar == 'e';
		internal override object ConvertValue(object v)
		{
			if (v == null || v is DBNull) return null;
			if (v is string s)
			{
				if (s.Trim() == "") return null;
				if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
					Db.DatabaseError(string.Format(DBConsts.SInvalidFloatValue, s, DisplayName), this);
				return d;
			}
			return Convert.ToDouble(v, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// This stub formats with the invariant culture, so the decimal separator is always '.'.
		/// VCL formats with the locale's decimal separator.
		/// </summary>
		internal override string GetAsString() => Value == null ? "" : ((double)Value).ToString("G15", CultureInfo.InvariantCulture);
	}

	public partial class TBooleanField : TField
	{
		public TBooleanField() : this(null) { }
		public TBooleanField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftBoolean;
		internal override int DefaultWidth() => 5;
		internal override string GetAsString() => Value == null ? "" : (bool)Value ? "True" : "False";
		internal override void SetAsString(string s) { if (string.IsNullOrEmpty(s)) Clear(); else Value = ParseBool(s, this); }
		internal override object ConvertValue(object v) => v == null || v is DBNull ? null : v is string s ? (object)ParseBool(s, this) : Convert.ToBoolean(v, CultureInfo.InvariantCulture);
		// As VCL: a case-insensitive prefix of "True" or "False".
		internal static bool ParseBool(string s, TField f)
		{
			if (s.Length > 0 && "false".StartsWith(s, StringComparison.OrdinalIgnoreCase)) return false;
			if (s.Length > 0 && "true".StartsWith(s, StringComparison.OrdinalIgnoreCase)) return true;
			Db.DatabaseError(string.Format(DBConsts.SInvalidBoolValue, s, f.DisplayName), f);
			return false;
		}
	}

	public partial class TBlobField : TField
	{
		public TBlobField() : this(null) { }
		public TBlobField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftBlob;
		internal virtual string TypeName => "Blob";
		// The cell shows "(Blob)", in capitals when there is data, as VCL.
		internal override string GetText(bool Display)
		{
			string s = "(" + TypeName + ")";
			return IsNull ? s : s.ToUpperInvariant();
		}
		internal override string GetAsString()
		{
			object v = Value;
			return v is string s ? s : v is byte[] b ? System.Text.Encoding.Latin1.GetString(b) : "";
		}

		// The stored bytes.
		public byte[] AsBytes
		{
			get { object v = Value; return v is byte[] b ? b : v is string s ? System.Text.Encoding.Latin1.GetBytes(s) : null; }
			set => Value = value;
		}

		// A graphic (TGraphic, or a TPicture's graphic) is stored as the bytes its SaveToStream writes; another blob's value is copied.
		public override void Assign(MarshalByRefObject Source)
		{
			if (Source is TPicture p) Source = p.Graphic;
			if (Source is TGraphic g)
			{
				var ms = new TMemoryStream();
				try { g.SaveToStream(ms); Value = ms.Size == 0 ? null : ms.ToArray(); }
				finally { ms.Destroy(); }
			}
			else base.Assign(Source);
		}

		public void LoadFromStream(TStream Stream)
		{
			byte[] b = DbStreams.ReadAll(Stream);
			Value = b;
		}

		public void SaveToStream(TStream Stream)
		{
			byte[] b = AsBytes;
			if (b != null && b.Length > 0) DbStreams.Write(Stream, b);
		}

		public void LoadFromFile(string FileName) => Value = System.IO.File.ReadAllBytes(FileName);
		public void SaveToFile(string FileName) => System.IO.File.WriteAllBytes(FileName, AsBytes ?? new byte[0]);
	}

	public partial class TMemoField : TBlobField
	{
		public TMemoField() : this(null) { }
		public TMemoField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftMemo;
		internal override string TypeName => "Memo";
		internal override object ConvertValue(object v) => v is byte[] b ? System.Text.Encoding.Latin1.GetString(b) : base.ConvertValue(v);
	}

	public partial class TGraphicField : TBlobField
	{
		public TGraphicField() : this(null) { }
		public TGraphicField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftGraphic;
		internal override string TypeName => "Graphic";
	}

	public partial class TObjectField : TField
	{
		internal readonly TFields FFields;
		public TObjectField() : this(null) { }
		public TObjectField(Component AOwner) : base(AOwner) { FFields = new TFields(); }
		internal override TFieldType DefaultType() => TFieldType.ftADT;
		public TFields Fields => FFields;
		// The value is the children's values; the text lists their display texts, as VCL's "(a, b)".
		internal override object GetRecValue(TDbRecord r)
		{
			if (r == null || FFields.Count == 0) return null;
			var vs = new object[FFields.Count];
			bool any = false;
			for (int i = 0; i < vs.Length; i++) { vs[i] = FFields.FList[i].GetRecValue(r); any |= vs[i] != null; }
			return any ? vs : null;
		}
		internal override string GetAsString()
		{
			var parts = new List<string>();
			foreach (TField f in FFields.FList) parts.Add(f.DisplayText);
			return "(" + string.Join(", ", parts) + ")";
		}
	}

	public partial class TDataSetField : TObjectField
	{
		internal TDataSet FNestedDataSet;
		public TDataSetField() : this(null) { }
		public TDataSetField(Component AOwner) : base(AOwner) { }
		internal override TFieldType DefaultType() => TFieldType.ftDataSet;
		public TDataSet NestedDataSet => FNestedDataSet;
		internal override object GetRecValue(TDbRecord r) => null;
		internal override string GetAsString() => "(DataSet)";
	}

	public partial class TDataSource : TComponent
	{
		internal TDataSet FDataSet;
		internal readonly List<TDataLink> FDataLinks = new List<TDataLink>();
		internal TDataSetState FState;

		public TDataSource() : this(null) { }
		public TDataSource(Component AOwner) : base(AOwner) { }

		public bool AutoEdit { get; set; } = true;
		public TDataSetState State => FState;

		public TDataSet DataSet
		{
			get => FDataSet;
			set
			{
				if (value == FDataSet) return;
				FDataSet?.RemoveDataSource(this);
				FDataSet = value;
				value?.AddDataSource(this);
				NotifyState();
			}
		}

		public void Edit() { if (AutoEdit && FState == TDataSetState.dsBrowse) FDataSet.Edit(); }

		internal void NotifyState()
		{
			TDataSetState s = FDataSet != null ? FDataSet.State : TDataSetState.dsInactive;
			if (s == FState) return;
			FState = s;
			NotifyLinks(TDataEvent.deUpdateState, 0, null);
		}

		internal void DataEvent(TDataEvent Event, int Info, TField Field)
		{
			if (Event == TDataEvent.deUpdateState) NotifyState();
			else if (FState != TDataSetState.dsInactive) NotifyLinks(Event, Info, Field);
		}

		internal void NotifyLinks(TDataEvent Event, int Info, TField Field)
		{
			foreach (TDataLink l in FDataLinks.ToArray()) l.DataEvent(Event, Info, Field);
		}

		internal void AddDataLink(TDataLink Link)
		{
			FDataLinks.Add(Link);
			Link.FDataSource = this;
			FDataSet?.UpdateBufferCount();
			Link.UpdateState();
		}

		internal void RemoveDataLink(TDataLink Link)
		{
			Link.FDataSource = null;
			FDataLinks.Remove(Link);
			Link.UpdateState();
			FDataSet?.UpdateBufferCount();
		}

		public override void Destroy()
		{
			foreach (TDataLink l in FDataLinks.ToArray()) l.DataSource = null;
			DataSet = null;
			base.Destroy();
		}
	}

	public partial class TDataLink : System.MarshalByRefObject
	{
		internal TDataSource FDataSource;
		internal int FFirstRecord, FBufferCount = 1;
		internal bool FActive, FEditing, FReadOnly, FUpdating;
		protected internal bool Disposed_;

		public TDataLink() { }

		public TDataSource DataSource
		{
			get => FDataSource;
			set
			{
				if (value == FDataSource) return;
				FDataSource?.RemoveDataLink(this);
				value?.AddDataLink(this);
			}
		}
		public TDataSet DataSet => FDataSource?.DataSet;
		public bool Active => FActive;
		public bool Editing => FEditing;
		public bool VisualControl { get; set; }
		public bool ReadOnly { get => FReadOnly; set { if (FReadOnly != value) { FReadOnly = value; UpdateState(); } } }
		public bool BOF => DataSet != null && DataSet.Bof;
		public bool Eof => DataSet != null && DataSet.Eof;

		// The row of this link's window the fields read; setting it switches the dataset's active buffer row.
		public int ActiveRecord
		{
			get => DataSet == null || FDataSource.State == TDataSetState.dsSetKey ? 0 : DataSet.FActiveRecord - FFirstRecord;
			set { if (DataSet != null && FDataSource.State != TDataSetState.dsSetKey) DataSet.FActiveRecord = value + FFirstRecord; }
		}

		public int BufferCount
		{
			get => FBufferCount;
			set
			{
				if (FBufferCount == value) return;
				FBufferCount = value;
				if (FActive) { UpdateRange(); DataSet.UpdateBufferCount(); UpdateRange(); }
			}
		}

		public int RecordCount
		{
			get
			{
				if (!FActive) return 0;
				int r = DataSet.BufRecordCount;
				return r > FBufferCount ? FBufferCount : r;
			}
		}

		// Keeps the dataset's active row inside this link's window (VCL's UpdateRange).
		internal void UpdateRange()
		{
			TDataSet ds = DataSet;
			int min = ds.FActiveRecord - FBufferCount + 1;
			if (min < 0) min = 0;
			int max = ds.FBufferCount - FBufferCount;
			if (max < 0) max = 0;
			if (max > ds.FActiveRecord) max = ds.FActiveRecord;
			if (FFirstRecord < min) FFirstRecord = min;
			if (FFirstRecord > max) FFirstRecord = max;
			if (FFirstRecord != 0 && ds.FActiveRecord - FFirstRecord < FBufferCount - 1) FFirstRecord--;
		}

		internal void UpdateState()
		{
			SetActive(FDataSource != null && FDataSource.State != TDataSetState.dsInactive);
			SetEditing(FDataSource != null && (FDataSource.State == TDataSetState.dsEdit || FDataSource.State == TDataSetState.dsInsert) && !FReadOnly);
		}

		internal void SetActive(bool Value)
		{
			if (FActive == Value) return;
			FActive = Value;
			if (Value) UpdateRange(); else FFirstRecord = 0;
			ActiveChanged();
		}

		internal void SetEditing(bool Value)
		{
			if (FEditing == Value) return;
			FEditing = Value;
			EditingChanged();
		}

		internal void DataEvent(TDataEvent Event, int Info, TField Field)
		{
			if (Event == TDataEvent.deUpdateState) { UpdateState(); return; }
			if (!FActive) return;
			switch (Event)
			{
				case TDataEvent.deFieldChange:
				case TDataEvent.deRecordChange:
					if (!FUpdating) RecordChanged(Field);
					break;
				case TDataEvent.deDataSetChange:
				case TDataEvent.deDataSetScroll:
				case TDataEvent.deLayoutChange:
					int count = 0;
					if (FDataSource.State != TDataSetState.dsSetKey)
					{
						int active = DataSet.FActiveRecord, first = FFirstRecord + Info, last = first + FBufferCount - 1;
						if (active > last) count = active - last;
						else if (active < first) count = active - first;
						FFirstRecord = first + count;
					}
					if (Event == TDataEvent.deDataSetChange) DataSetChanged();
					else if (Event == TDataEvent.deDataSetScroll) DataSetScrolled(count);
					else LayoutChanged();
					break;
				case TDataEvent.deUpdateRecord:
					UpdateRecord();
					break;
			}
		}

		public bool Edit()
		{
			if (!FReadOnly && FDataSource != null) FDataSource.Edit();
			return FEditing;
		}

		public void UpdateRecord()
		{
			FUpdating = true;
			try { UpdateData(); }
			finally { FUpdating = false; }
		}

		protected internal virtual int MoveBy(int Distance) => DataSet.MoveBy(Distance);

		protected internal virtual void ActiveChanged() { }
		protected internal virtual void DataSetChanged() => RecordChanged(null);
		protected internal virtual void DataSetScrolled(int Distance) => DataSetChanged();
		protected internal virtual void LayoutChanged() => DataSetChanged();
		protected internal virtual void RecordChanged(TField Field) { }
		protected internal virtual void EditingChanged() { }
		protected internal virtual void FocusControl(TField Field) { }
		protected internal virtual void UpdateData() { }

		// Dataset actions: an action that handles the data source as target runs on it (VCL's HandlesTarget/ExecuteTarget).
		public virtual bool ExecuteAction(TBasicAction Action)
		{
			if (Action == null || FDataSource == null || !Action.HandlesTarget(FDataSource)) return false;
			Action.ExecuteTarget(FDataSource);
			return true;
		}
		public virtual bool UpdateAction(TBasicAction Action)
		{
			if (Action == null || FDataSource == null || !Action.HandlesTarget(FDataSource)) return false;
			Action.UpdateTarget(FDataSource);
			return true;
		}

		public virtual void Destroy()
		{
			FActive = false;
			FEditing = false;
			DataSource = null;
		}
	}

	// Blob bytes in and out of a TStream: as VCL's CopyFrom(Stream, 0), loading reads the whole stream from its start.
	internal static class DbStreams
	{
		internal static byte[] ReadAll(TStream S)
		{
			var b = new byte[(int)S.Size];
			S.Position = 0;
			S.Read(b, b.Length);
			return b;
		}

		internal static void Write(TStream S, byte[] b) => S.Write(b, b.Length);
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Db
	{
		public static void DatabaseError(string Message, Component Component)
		{
			string name = (Component as TComponent)?.Name;
			throw new EDatabaseError(string.IsNullOrEmpty(name) ? Message : name + ": " + Message);
		}
	}

	public static partial class DBConsts
	{
		public static string SDataSetUnidirectional => "Operation not allowed on a unidirectional dataset";
		public static string SDeleteMultipleRecordsQuestion => "Delete all selected records?";
		public static string SDeleteRecordQuestion => "Delete record?";
		public static string SDataSetClosed => "Cannot perform this operation on a closed dataset";
		public static string STooManyColumns => "Grid requested to display more than 256 columns";
		public static string SNotEditing => "Dataset not in edit or insert mode";
		public static string SDataSetEmpty => "Cannot perform this operation on an empty dataset";
		public static string SDataSetReadOnly => "Cannot modify a read-only dataset";
		public static string SRecordNotFound => "Record not found or changed by another user";
		public static string SFieldNotFound => "Field '{0}' not found";
		public static string SFieldReadOnly => "Field '{0}' cannot be modified";
		public static string SDataSetMissing => "Field '{0}' has no dataset";
		public static string SInvalidIntValue => "'{0}' is not a valid integer value for field '{1}'";
		public static string SInvalidFloatValue => "'{0}' is not a valid floating point value for field '{1}'";
		public static string SInvalidBoolValue => "'{0}' is not a valid boolean value for field '{1}'";
	}

	public static partial class DBCtrls
	{
		// VCL refuses only for bi-di locales; the stand-in has none.
		public static bool OkToChangeFieldAlignment(TField AField, TAlignment Alignment) => true;
	}
}
