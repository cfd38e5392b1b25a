// Stand-in for VCL.NET's DBCtrls lookup list controls (TDBLookupControl, TDBLookupListBox, TPopupDataList) over the in-memory TDataSet.
using System;
using System.ComponentModel;
using Borland.Vcl.Units;

namespace Borland.Vcl
{
	public partial class TDBLookupControl : TCustomControl
	{
		internal object FKeyValue;
		internal TDataSource FListSource;

		public TDBLookupControl() : this(null) { }
		public TDBLookupControl(Component AOwner) : base(AOwner) { }

		public string KeyField { get; set; } = "";
		public string ListField { get; set; } = "";
		public TDataSource ListSource { get => FListSource; set => FListSource = value; }
		internal TDataSet ListDataSet => FListSource?.DataSet;

		// Setting the key selects (moves the list dataset to) the row whose KeyField value equals it.
		public object KeyValue
		{
			get => FKeyValue;
			set { FKeyValue = value; LocateKey(); }
		}

		internal void LocateKey()
		{
			TDataSet ds = ListDataSet;
			if (ds != null && ds.Active && FKeyValue != null && ds.FindField(KeyField) != null) ds.Locate(KeyField, FKeyValue);
		}

		// For tests: choose row Index (0-based) of the list, as a click on it would; KeyValue becomes that row's key.
		public void SelectRow(int Index)
		{
			TDataSet ds = ListDataSet;
			if (ds == null || !ds.Active) return;
			ds.RecNo = Index + 1;
			FKeyValue = ds.FieldByName(KeyField).Value;
		}
	}

	public partial class TDBLookupListBox : TDBLookupControl
	{
		internal int FRowCount = 7;
		public TDBLookupListBox() : this(null) { }
		public TDBLookupListBox(Component AOwner) : base(AOwner) { }

		// Rows shown; the height follows (text height 13 per row plus the border), as VCL sizes the box.
		public int RowCount { get => FRowCount; set { FRowCount = value < 1 ? 1 : value; Height = FRowCount * 13 + 4; } }
	}

	public partial class TPopupDataList : TDBLookupListBox
	{
		public TPopupDataList() : this(null) { }
		public TPopupDataList(Component AOwner) : base(AOwner) { }
	}
}
