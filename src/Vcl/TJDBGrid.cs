/*
 * Makes the grid's inherited properties and events public under the grid class itself. Each member
 * re-declares a base member with new and forwards its getter, setter, add or remove straight to
 * it, with no checks or side effects of its own. The component stream writer picks the
 * most-derived public property of each name, so these declarations are the ones it inspects.
 * TJDBGridFactory extends the base grid factory so that the class reference creates TJDBGrid
 * instances.
 */
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorveLix.Vcl
{
	// The published grid component.
	[TUnitName("TorveLix.Vcl.JDBGrid")]
	public class TJDBGrid : TJCustomDBGrid
	{
		/// <summary>
		/// All setup is in TJCustomDBGrid's constructor; this adds nothing.
		/// </summary>
		public TJDBGrid(Component AOwner) : base(AOwner)
		{
		}

		public new TColor AlternatingRecordColor
		{
			get
			{
				TColor result = base.AlternatingRecordColor;
				return result;
			}
			set
			{
				// A value set here is stored only by the base property, so this and
				// base.AlternatingRecordColor never differ; the same holds for every property
				// below.
				base.AlternatingRecordColor = value;
			}
		}

		public new bool AlternatingRecordColorChange
		{
			get
			{
				bool result = base.AlternatingRecordColorChange;
				return result;
			}
			set
			{
				base.AlternatingRecordColorChange = value;
			}
		}

		public new TPopupMenu BlobPopupMenu
		{
			// With no setter, the blob menu made by the base constructor can be read but not
			// replaced here; PopupMenu below changes which menu the grid shows.
			get
			{
				TPopupMenu result = base.BlobPopupMenu;
				return result;
			}
		}

		public new TJDBGridColumns Columns
		{
			get
			{
				TJDBGridColumns result = base.Columns;
				return result;
			}
			set
			{
				base.Columns = value;
			}
		}

		public new bool CRtoNextCol
		{
			get
			{
				bool result = base.CRtoNextCol;
				return result;
			}
			set
			{
				base.CRtoNextCol = value;
			}
		}

		public new int DataRowHeight
		{
			get
			{
				int result = base.DataRowHeight;
				return result;
			}
			set
			{
				base.DataRowHeight = value;
			}
		}

		public new TDataSource DataSource
		{
			get
			{
				TDataSource result = base.DataSource;
				return result;
			}
			set
			{
				base.DataSource = value;
			}
		}

		public new bool DefaultDrawing
		{
			get
			{
				bool result = base.DefaultDrawing;
				return result;
			}
			set
			{
				base.DefaultDrawing = value;
			}
		}

		public new bool DefaultMenuShow
		{
			get
			{
				bool result = base.DefaultMenuShow;
				return result;
			}
			set
			{
				base.DefaultMenuShow = value;
			}
		}

		public new TColor FixedColor
		{
			get
			{
				TColor result = base.FixedColor;
				return result;
			}
			set
			{
				base.FixedColor = value;
			}
		}

		public new int FixedCols
		{
			get
			{
				int result = base.FixedCols;
				return result;
			}
			set
			{
				base.FixedCols = value;
			}
		}

		public new TColor FocusedRecordColor
		{
			get
			{
				TColor result = base.FocusedRecordColor;
				return result;
			}
			set
			{
				base.FocusedRecordColor = value;
			}
		}

		public new bool FocusedRecordColorChange
		{
			get
			{
				bool result = base.FocusedRecordColorChange;
				return result;
			}
			set
			{
				base.FocusedRecordColorChange = value;
			}
		}

		public new TImeMode ImeMode
		{
			get
			{
				TImeMode result = base.ImeMode;
				return result;
			}
			set
			{
				base.ImeMode = value;
			}
		}

		public new string ImeName
		{
			get
			{
				string result = base.ImeName;
				return result;
			}
			set
			{
				base.ImeName = value;
			}
		}

		public new TJDBGridOptions Options
		{
			get
			{
				TJDBGridOptions result = base.Options;
				return result;
			}
			set
			{
				base.Options = value;
			}
		}

		public new bool ParentColor
		{
			get
			{
				bool result = base.ParentColor;
				return result;
			}
			set
			{
				base.ParentColor = value;
			}
		}

		public new TPopupMenu PopupMenu
		{
			get
			{
				TPopupMenu result = base.PopupMenu;
				return result;
			}
			set
			{
				base.PopupMenu = value;
			}
		}

		public new bool ReadOnly
		{
			get
			{
				bool result = base.ReadOnly;
				return result;
			}
			set
			{
				base.ReadOnly = value;
			}
		}

		public new int RowsPerRecord
		{
			get
			{
				int result = base.RowsPerRecord;
				return result;
			}
			set
			{
				// No check is made here. The layout divides by RowsPerRecord, so the base setter
				// alone decides what it accepts.
				base.RowsPerRecord = value;
			}
		}

		public new TFont TitleFont
		{
			get
			{
				TFont result = base.TitleFont;
				return result;
			}
			set
			{
				base.TitleFont = value;
			}
		}

		public new TJBookmarkList SelectedRows
		{
			get
			{
				// Read-only, like BlobPopupMenu: the grid's bookmark list can be read but not
				// replaced through this property.
				TJBookmarkList result = base.SelectedRows;
				return result;
			}
		}

		public new event TJDBGridClickEvent OnCellClick
		{
			add
			{
				// Handlers are stored on the base event, so one added through this name can be
				// removed through either; the same holds for each event below.
				base.OnCellClick += value;
			}
			remove
			{
				base.OnCellClick -= value;
			}
		}

		public new event TNotifyEvent OnColEnter
		{
			add
			{
				base.OnColEnter += value;
			}
			remove
			{
				base.OnColEnter -= value;
			}
		}

		public new event TNotifyEvent OnColExit
		{
			add
			{
				base.OnColExit += value;
			}
			remove
			{
				base.OnColExit -= value;
			}
		}

		public new event TMovedEvent OnColumnMoved
		{
			add
			{
				base.OnColumnMoved += value;
			}
			remove
			{
				base.OnColumnMoved -= value;
			}
		}

		public new event TJDrawColumnCellEvent OnDrawColumnCell
		{
			add
			{
				base.OnDrawColumnCell += value;
			}
			remove
			{
				base.OnDrawColumnCell -= value;
			}
		}

		public new event TDrawDataCellEvent OnDrawDataCell
		{
			add
			{
				base.OnDrawDataCell += value;
			}
			remove
			{
				base.OnDrawDataCell -= value;
			}
		}

		public new event TNotifyEvent OnEditButtonClick
		{
			add
			{
				base.OnEditButtonClick += value;
			}
			remove
			{
				base.OnEditButtonClick -= value;
			}
		}

		public new event TJDBGridClickEvent OnTitleClick
		{
			add
			{
				base.OnTitleClick += value;
			}
			remove
			{
				base.OnTitleClick -= value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public class TJDBGridFactory : GridFactory
		{
			/// <summary>
			/// Hides GridFactory.Instance, so code typed as GridFactory still gets the base
			/// factory, which creates TJCustomDBGrid.
			/// </summary>
			public static new TJDBGridFactory Instance;

			public TJDBGridFactory() : base()
			{
				FInstanceTypeHandle = typeof(TJDBGrid).TypeHandle;
				// Reading GridFactory.Instance runs GridFactory's static constructor first, so the
				// parent link is never null.
				FClassParent = GridFactory.Instance;
			}
			static TJDBGridFactory()
			{
				Instance = new TJDBGridFactory();
				// Makes TJDBGrid's own static setup run before the factory is used.
				RuntimeHelpers.RunClassConstructor(typeof(TJDBGrid).TypeHandle);
			}
			public override object Create(Component AOwner)
			{
				// Overriding Create lets code holding the base factory type build a TJDBGrid
				// through this instance.
				return new TJDBGrid(AOwner);
			}
		}
	}
}
