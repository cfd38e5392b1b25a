/*
 * Defines the option, state and flag enums, the title object for one grid column, and the column
 * collection for a data-aware grid. A column title keeps its own alignment, caption, color and
 * font, but each getter returns the stored value only when the owning column's FAssignedValues has
 * the matching flag; otherwise it works out a default from the grid, the column or its field. The
 * collection builds columns from the grid's dataset fields, recursing into object-typed fields,
 * and saves or loads its layout through a component stream. Both classes run the JDBGrid unit's
 * class constructor before they are used.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorveLix.Vcl
{
	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJButtonState : byte
	{
		/// <summary>
		/// Two-state versus three-state button behaviour; the ordinal is the byte value stored for
		/// the enum.
		/// </summary>
		bs2State,
		bs3State
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJColumnButtonStyle : byte
	{
		cbsAuto,
		cbsEllipsis,
		cbsNone,
		cbsButton,
		cbsCheck
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJColumnValue : byte
	{
		cvColor,
		cvWidth,
		cvFont,
		cvAlignment,
		cvReadOnly,
		cvTitleColor,
		cvTitleCaption,
		cvTitleAlignment,
		cvTitleFont,
		cvImeMode,
		cvImeName,
		cvButtonState,
		cvButtonCaption,
		cvAlignmentV,
		cvTitleAlignmentV,
		cvEditMask,
		cvBindColumn,
		cvTabStop
	}

	/// <summary>
	/// Set type of TJColumnValue: each flag is 1 shifted left by the element's ordinal, so cvColor
	/// (ordinal 0) is 1 and cvTabStop (ordinal 17) is 131072. A column records which of its values
	/// were set explicitly by OR-ing these flags into FAssignedValues.
	/// </summary>
	[Flags]
	[Serializable]
	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	[global::Borland.Delphi.TSetElementType(typeof(TJColumnValue))]
	public enum TJColumnValues : uint
	{
		cvColor = 1u,
		cvWidth = 2u,
		cvFont = 4u,
		cvAlignment = 8u,
		cvReadOnly = 16u,
		cvTitleColor = 32u,
		cvTitleCaption = 64u,
		cvTitleAlignment = 128u,
		cvTitleFont = 256u,
		cvImeMode = 512u,
		cvImeName = 1024u,
		cvButtonState = 2048u,
		cvButtonCaption = 4096u,
		cvAlignmentV = 8192u,
		cvTitleAlignmentV = 16384u,
		cvEditMask = 32768u,
		cvBindColumn = 65536u,
		cvTabStop = 131072u
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public delegate void TJDBGridClickEvent(TJColumn Column);

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJDBGridColumnsState : byte
	{
		csDefault,
		csCustomized
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJDBGridOption : byte
	{
		jdgEditing,
		jdgAlwaysShowEditor,
		jdgTitles,
		jdgIndicator,
		jdgColumnResize,
		jdgColLines,
		jdgRowResize,
		jdgRowLines,
		jdgTabs,
		jdgRowSelect,
		jdgAlwaysShowSelection,
		jdgConfirmDelete,
		jdgCancelOnExit,
		jdgMultiSelect,
		jdgAllowUserToAddRows,
		jdgAllowUserToDeleteRows
	}

	/// <summary>
	/// Set type of TJDBGridOption: the 16 options use every bit of the ushort, from jdgEditing = 1
	/// &lt;&lt; 0 up to jdgAllowUserToDeleteRows = 1 &lt;&lt; 15 = 0x8000.
	/// </summary>
	[Flags]
	[Serializable]
	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	[global::Borland.Delphi.TSetElementType(typeof(TJDBGridOption))]
	public enum TJDBGridOptions : ushort
	{
		jdgEditing = 1,
		jdgAlwaysShowEditor = 2,
		jdgTitles = 4,
		jdgIndicator = 8,
		jdgColumnResize = 0x10,
		jdgColLines = 0x20,
		jdgRowResize = 0x40,
		jdgRowLines = 0x80,
		jdgTabs = 0x100,
		jdgRowSelect = 0x200,
		jdgAlwaysShowSelection = 0x400,
		jdgConfirmDelete = 0x800,
		jdgCancelOnExit = 0x1000,
		jdgMultiSelect = 0x2000,
		jdgAllowUserToAddRows = 0x4000,
		jdgAllowUserToDeleteRows = 0x8000
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public delegate void TJDrawColumnCellEvent(object Sender, TRect Rect, int DataCol, TJColumn Column, TGridDrawState State);

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TJEditStyle : byte
	{
		esSimple,
		esEllipsis,
		esPickList,
		esButton,
		esCheck
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public enum TOrderState : byte
	{
		/// <summary>
		/// Sort direction states; osNone and osDisable follow the two real directions.
		/// </summary>
		osAsc,
		osDesc,
		osNone,
		osDisable
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public partial class TJColumnTitle : MarshalByRefObject, IDisposable, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		/// <summary>
		/// Releases the instance through the shared object helper, not by calling Dispose directly.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassRef))]
		public global::Borland.Delphi.ClassRef ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class-level method: it takes the class reference as Self instead of an instance, so it
		/// can be called without creating a title.
		/// </summary>
		[global::Borland.Delphi.TMethod(4)]
		public static string ClassName(ColumnTitleClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[global::Borland.Delphi.TMethod(4)]
		public static bool ClassNameIs(ColumnTitleClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassRef))]
		[global::Borland.Delphi.TMethod(4)]
		public static global::Borland.Delphi.ClassRef ClassParent(ColumnTitleClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[global::Borland.Delphi.TMethod(4)]
		public static global::System.Type ClassInfo(ColumnTitleClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[global::Borland.Delphi.TMethod(4)]
		public static bool InheritsFrom(ColumnTitleClass Self, global::Borland.Delphi.ClassRef AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[global::Borland.Delphi.TMethod(4)]
		public static global::System.Reflection.MemberInfo MethodAddress(ColumnTitleClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[global::Borland.Delphi.TMethod(4)]
		public static string MethodName(ColumnTitleClass Self, global::System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public System.Object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// The Disposed_ guard makes a second call do nothing. The font goes through an
		/// object-typed temporary because FreeAndNil takes a ref object, and FFont is null
		/// afterwards.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				object TempFont = FFont;
				SysUtils.FreeAndNil(ref TempFont);
				FFont = TempFont as TFont;
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Copies from another title only the values that the source's column flagged as explicitly
		/// set, so defaults are not frozen into this title. Font is copied through SetFont, whose
		/// Assign fires FontChanged and marks cvTitleFont here. Any other source type goes to the
		/// generic persistent assignment.
		/// </summary>
		public virtual void Assign(MarshalByRefObject Source)
		{
			if (Source is TJColumnTitle)
			{
				if (((Source as TJColumnTitle).FColumn.FAssignedValues & TJColumnValues.cvTitleAlignment) != 0)
					Alignment = (Source as TJColumnTitle).Alignment;
				if (((Source as TJColumnTitle).FColumn.FAssignedValues & TJColumnValues.cvTitleAlignmentV) != 0)
					AlignmentV = (Source as TJColumnTitle).AlignmentV;
				if (((Source as TJColumnTitle).FColumn.FAssignedValues & TJColumnValues.cvTitleColor) != 0)
					Color = (Source as TJColumnTitle).Color;
				if (((Source as TJColumnTitle).FColumn.FAssignedValues & TJColumnValues.cvTitleCaption) != 0)
					Caption = (Source as TJColumnTitle).Caption;
				if (((Source as TJColumnTitle).FColumn.FAssignedValues & TJColumnValues.cvTitleFont) != 0)
					Font = (Source as TJColumnTitle).Font;
			}
			else
				TPersistentHelper.Assign(this, Source);
			return;
		}

		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		/// <summary>
		/// Explicit interface implementations forward to the protected virtual methods, so calls
		/// made through the interface still reach overrides in subclasses.
		/// </summary>
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo( MarshalByRefObject Dest )
		{
			this.AssignTo(Dest);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties( TFiler Filer )
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TPersistentHelper.GetOwner(this);
		}

		MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return this.GetOwner();
		}

		/// <summary>
		/// Inherited from: TPersistent.GetNamePath
		/// </summary>
		/// <returns>
		/// String
		/// </returns>
		public virtual string GetNamePath()
		{
			return TPersistentHelper.GetNamePath(this);
		}

		/// <summary>
		/// Inherited from: TPersistent.GetRootDesigner
		/// </summary>
		/// <returns>
		/// IDesignerNotify
		/// </returns>
		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		/// <summary>
		/// Forces the JDBGrid unit's static constructor to run, if it has not already, before this
		/// type is first used.
		/// </summary>
		static TJColumnTitle()
		{
			RuntimeHelpers.RunClassConstructor(typeof(global::TorveLix.Vcl.Units.JDBGrid).TypeHandle);
		}

		[ComVisibleAttribute (false)]
		[CLSCompliantAttribute (false)]
		public partial class ColumnTitleClass : global::Borland.Delphi.ClassRef
		{
			public ColumnTitleClass() : base()
			{
				FInstanceTypeHandle = typeof(TJColumnTitle).TypeHandle;
			}
			static ColumnTitleClass()
			{
				Prototype = new global::TorveLix.Vcl.TJColumnTitle.ColumnTitleClass();
				RuntimeHelpers.RunClassConstructor(typeof(TJColumnTitle).TypeHandle);
			}
			/// <summary>
			/// Makes a title bound to the given column; the title reads and writes that column's
			/// FAssignedValues.
			/// </summary>
			public virtual object CreateInstance(TJColumn Column)
			{
				return new TJColumnTitle(Column);
			}
		}

		/// <summary>
		/// Property: Alignment
		/// Type Name: TAlignment
		/// </summary>
		public TAlignment Alignment
		{
			get
			{
				TAlignment result = GetAlignment();
				return result;
			}
			set
			{
				SetAlignment(value);
			}
		}
		/// <summary>
		/// Streaming check: alignment is written only when it was explicitly assigned and differs
		/// from the default.
		/// </summary>
		public bool stored_Alignment()
		{
			bool result = IsAlignmentStored();
			return result;
		}

		/// <summary>
		/// Property: AlignmentV
		/// Type Name: TAlignmentV
		/// </summary>
		public TAlignmentV AlignmentV
		{
			get
			{
				TAlignmentV result = GetAlignmentV();
				return result;
			}
			set
			{
				SetAlignmentV(value);
			}
		}
		public bool stored_AlignmentV()
		{
			bool result = IsAlignmentVStored();
			return result;
		}

		/// <summary>
		/// Property: Caption
		/// Type Name: String
		/// </summary>
		public String Caption
		{
			get
			{
				String result = GetCaption();
				return result;
			}
			set
			{
				SetCaption(value);
			}
		}
		public bool stored_Caption()
		{
			bool result = IsCaptionStored();
			return result;
		}

		/// <summary>
		/// Property: Color
		/// Type Name: TColor
		/// </summary>
		public TColor Color
		{
			get
			{
				TColor result = GetColor();
				return result;
			}
			set
			{
				SetColor(value);
			}
		}
		public bool stored_Color()
		{
			bool result = IsColorStored();
			return result;
		}

		/// <summary>
		/// Property: Font
		/// Type Name: TFont
		/// </summary>
		public TFont Font
		{
			get
			{
				TFont result = GetFont();
				return result;
			}
			set
			{
				SetFont(value);
			}
		}
		public bool stored_Font()
		{
			bool result = IsFontStored();
			return result;
		}

		/// <summary>
		/// The explicit value counts only while cvTitleAlignment is set on the column; if the flag
		/// is cleared, the stored FAlignment is ignored and the default of taLeftJustify is
		/// returned.
		/// </summary>
		internal TAlignment GetAlignment()
		{
			TAlignment result;
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignment) != 0)
			{
				result = FAlignment;
			}
			else
			{
				result = DefaultAlignment();
			}
			return result;
		}

		/// <summary>
		/// Falls back to tavCenter unless cvTitleAlignmentV is set.
		/// </summary>
		internal TAlignmentV GetAlignmentV()
		{
			TAlignmentV result;
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignmentV) != 0)
			{
				result = FAlignmentV;
			}
			else
			{
				result = TAlignmentV.tavCenter;
			}
			return result;
		}

		/// <summary>
		/// With no flag the caption follows the field, so renaming the field's display name changes
		/// the title text without touching FCaption.
		/// </summary>
		internal String GetCaption()
		{
			String result;
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleCaption) != 0)
			{
				result = FCaption;
			}
			else
			{
				result = DefaultCaption();
			}
			return result;
		}

		internal TColor GetColor()
		{
			TColor result;
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleColor) != 0)
			{
				result = FColor;
			}
			else
			{
				result = DefaultColor();
			}
			return result;
		}

		/// <summary>
		/// When the font is not customized, it is resynchronized with the default whenever the
		/// handle or color differs. OnChange is detached during the Assign so that FontChanged does
		/// not fire and wrongly mark the font as customized. It is then put back, and the same
		/// FFont object is returned either way.
		/// </summary>
		internal TFont GetFont()
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleFont) == 0)
			{
				TFont LDefFont = DefaultFont();
				if ((FFont.Handle != LDefFont.Handle) || (FFont.Color != LDefFont.Color))
				{
					TNotifyEvent Save_OnChange = FFont.OnChange;
					FFont.OnChange = null;
					FFont.Assign(DefaultFont());
					FFont.OnChange = Save_OnChange;
				}
			}
			return FFont;
		}

		internal bool IsAlignmentStored()
		{
			bool Result;
			// Returns false both when the value was never assigned and when it was assigned but
			// equals the default, so only real changes are streamed.
			if (((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignment) == 0) || (FAlignment == DefaultAlignment()))
			{
				Result = false;
			}
			else
			{
				Result = true;
			}
			return Result;
		}

		internal bool IsAlignmentVStored()
		{
			bool Result;
			if (((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignmentV) == 0) || (FAlignmentV == TAlignmentV.tavCenter))
			{
				Result = false;
			}
			else
			{
				Result = true;
			}
			return Result;
		}

		internal bool IsCaptionStored()
		{
			bool Result;
			// The caption is not stored when the helper call on FCaption and DefaultCaption()
			// returns 0, as well as when cvTitleCaption is unset.
			if (((FColumn.FAssignedValues & TJColumnValues.cvTitleCaption) == 0) || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FCaption, DefaultCaption()) == 0)
			{
				Result = false;
			}
			else
			{
				Result = true;
			}
			return Result;
		}

		internal bool IsColorStored()
		{
			bool Result;
			if (((FColumn.FAssignedValues & TJColumnValues.cvTitleColor) == 0) || (FColor == DefaultColor()))
			{
				Result = false;
			}
			else
			{
				Result = true;
			}
			return Result;
		}

		internal bool IsFontStored()
		{
			// Unlike the other checks, the font is stored whenever it is flagged, with no
			// comparison against the default font.
			bool result = (FColumn.FAssignedValues & TJColumnValues.cvTitleFont) != 0;
			return result;
		}

		/// <summary>
		/// Assigning into the existing FFont (not replacing it) keeps the OnChange hook, so the
		/// change runs FontChanged and sets cvTitleFont.
		/// </summary>
		internal void SetFont(TFont Value)
		{
			FFont.Assign(Value);
			return;
		}

		/// <summary>
		/// OnChange handler for FFont: any font change marks the title font as explicitly set and
		/// notifies the column with true.
		/// </summary>
		internal void FontChanged(object Sender)
		{
			FColumn.FAssignedValues = FColumn.FAssignedValues | TJColumnValues.cvTitleFont;
			FColumn.Changed(true);
			return;
		}

		/// <summary>
		/// Re-copies the default font only while the font is not customized. The try/finally makes
		/// sure the OnChange handler is put back even if Assign throws.
		/// </summary>
		protected internal void RefreshDefaultFont()
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleFont) == 0)
			{
				TNotifyEvent Save_OnChange = FFont.OnChange;
				FFont.OnChange = null;
				try
				{
					FFont.Assign(DefaultFont());
				}
				finally
				{
					FFont.OnChange = Save_OnChange;
				}
			}
			return;
		}

		public TJColumnTitle(TJColumn Column) : base()
		{
			TPersistentHelper.Create(this);
			FColumn = Column;
			// The default font is copied in before OnChange is hooked, so building the title does
			// not fire FontChanged and does not mark the font as customized.
			FFont = new TFont();
			FFont.Assign(DefaultFont());
			FFont.OnChange = new TNotifyEvent(FontChanged);
		}

		[BrowsableAttribute(false)]
		public TJColumn Column
		{
			get
			{
				TJColumn result = FColumn;
				return result;
			}
		}

		/// <summary>
		/// HadFont is read before the flags are cleared, because the column is told afterwards
		/// whether a custom font was dropped. The flags must be cleared before RefreshDefaultFont,
		/// which does nothing while cvTitleFont is set. cvTitleAlignmentV is not in the cleared
		/// mask; vertical alignment is reset through the AlignmentV setter instead.
		/// </summary>
		public virtual void RestoreDefaults()
		{
			bool HadFont = (FColumn.FAssignedValues & TJColumnValues.cvTitleFont) != 0;
			FColumn.FAssignedValues = FColumn.FAssignedValues & ~(TJColumnValues.cvTitleColor | TJColumnValues.cvTitleCaption | TJColumnValues.cvTitleAlignment | TJColumnValues.cvTitleFont);
			FCaption = "";
			RefreshDefaultFont();
			AlignmentV = TAlignmentV.tavCenter;
			FColumn.Changed(HadFont);
			return;
		}

		public TAlignment DefaultAlignment()
		{
			TAlignment result = TAlignment.taLeftJustify;
			return result;
		}

		public String DefaultCaption()
		{
			TField Field = FColumn.Field;
			String Result;
			if (Field != null)
			{
				Result = Field.DisplayName;
			}
			else
			{
				Result = FColumn.FieldName;
			}
			return Result;
		}

		public TColor DefaultColor()
		{
			// Without a grid, the default is the system button-face color.
			TJCustomDBGrid Grid = FColumn.GetGrid();
			TColor result;
			if (Grid != null)
			{
				result = Grid.FixedColor;
			}
			else
			{
				result = Graphics.clBtnFace;
			}
			return result;
		}

		public TFont DefaultFont()
		{
			// The grid's title font wins; a column with no grid falls back to its own Font.
			TJCustomDBGrid Grid = FColumn.GetGrid();
			TFont result;
			if (Grid != null)
			{
				result = Grid.TitleFont;
			}
			else
			{
				result = FColumn.Font;
			}
			return result;
		}
	}

	[global::Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public partial class TJDBGridColumns : TCollection
	{
		[ComVisibleAttribute (false)]
		[CLSCompliantAttribute (false)]
		public partial class ColumnsClass : global::Borland.Vcl.TCollection.__n9b6f30f05d18bef4c68d63d9
		{
			public ColumnsClass() : base()
			{
				FInstanceTypeHandle = typeof(TJDBGridColumns).TypeHandle;
				FClassParent = global::Borland.Vcl.TCollection.__n9b6f30f05d18bef4c68d63d9.__nb235c1e93c71e7796b98d39c;
			}
			static ColumnsClass()
			{
				Prototype = new global::TorveLix.Vcl.TJDBGridColumns.ColumnsClass();
				RuntimeHelpers.RunClassConstructor(typeof(TJDBGridColumns).TypeHandle);
			}
			public virtual object CreateInstance(TJCustomDBGrid Grid, global::TorveLix.Vcl.TJColumn.ColumnClass ColumnClass)
			{
				return new global::TorveLix.Vcl.TJDBGridColumns(Grid, ColumnClass);
			}
		}

		internal TJColumn GetColumn(int Index)
		{
			// The 'as' cast gives null if an item is not a TJColumn.
			TJColumn result = base.get_Items(Index) as TJColumn;
			return result;
		}

		internal TJDBGridColumnsState GetState()
		{
			// The collection counts as customized only when it has items and the first one is
			// stored. Columns added through InternalAdd have IsStored false, so a set generated
			// that way reports csDefault.
			TJDBGridColumnsState result = ((Count > 0) && this[0].IsStored) ? TJDBGridColumnsState.csCustomized : TJDBGridColumnsState.csDefault;
			return result;
		}

		internal TJColumn InternalAdd()
		{
			TJColumn result = Add();
			result.IsStored = false;
			return result;
		}

		/// <summary>
		/// Copies Value's settings into the existing item at Index rather than replacing the item,
		/// so the collection keeps ownership of its items.
		/// </summary>
		internal void SetColumn(int Index, TJColumn Value)
		{
			this[Index].Assign(Value);
			return;
		}

		/// <summary>
		/// Setting the current state does nothing. csDefault empties the collection, and
		/// csCustomized regenerates one column per dataset field.
		/// </summary>
		internal void SetState(TJDBGridColumnsState NewState)
		{
			if (NewState != State)
			{
				if (NewState == TJDBGridColumnsState.csDefault)
				{
					Clear();
				}
				else
				{
					RebuildColumns();
				}
			}
			return;
		}
		/// <summary>
		/// Adds one column per field, named by FullName, and for field types in the ftADT..ftArray
		/// range recurses into the child fields right after the parent. For example, an ADT field
		/// with two children yields three columns: the parent, then each child.
		/// </summary>
		private static void AddRebuiltFieldColumns([In] TJDBGridColumns Self, TFields Fields, int Depth)
		{
			Depth++;
			for (int i = 0, _stop = Fields.Count - 1; i <= _stop; i++)
			{
				Self.Add().FieldName = Fields.get_Fields(i).FullName;
				if ((Fields.get_Fields(i).DataType >= TFieldType.ftADT) && (Fields.get_Fields(i).DataType <= TFieldType.ftArray))
				{
					AddRebuiltFieldColumns(Self, (Fields.get_Fields(i) as TObjectField).Fields, Depth);
				}
			}
		}
		private static void AddFieldColumns([In] TJDBGridColumns Self, TFields Fields, int Depth)
		{
			Depth++;
			for (int i = 0, _stop = Fields.Count - 1; i <= _stop; i++)
			{
				Self.Add().FieldName = Fields.get_Fields(i).FullName;
				if ((Fields.get_Fields(i).DataType >= TFieldType.ftADT) && (Fields.get_Fields(i).DataType <= TFieldType.ftArray))
				{
					AddFieldColumns(Self, (Fields.get_Fields(i) as TObjectField).Fields, Depth);
				}
			}
		}
		/// <summary>
		/// The grid is the owner, so name paths and ownership lookups go through the grid.
		/// </summary>
		protected internal override MarshalByRefObject GetOwner()
		{
			MarshalByRefObject result = FGrid;
			return result;
		}
		/// <summary>
		/// Items created by Add are instances of ColumnClass.
		/// </summary>
		public TJDBGridColumns(TJCustomDBGrid Grid, TJColumn.ColumnClass ColumnClass) : base(ColumnClass)
		{
			FGrid = Grid;
		}

		[BrowsableAttribute(false)]
		public TJDBGridColumnsState State
		{
			get
			{
				TJDBGridColumnsState result = GetState();
				return result;
			}
			set
			{
				SetState(value);
			}
		}

		[BrowsableAttribute(false)]
		public TJCustomDBGrid Grid
		{
			get
			{
				TJCustomDBGrid result = FGrid;
				return result;
			}
		}

		[BrowsableAttribute(false)]
		[IndexerName("Items")]
		public TJColumn this[int Index]
		{
			get
			{
				TJColumn result = GetColumn(Index);
				return result;
			}
			set
			{
				SetColumn(Index, value);
			}
		}

		public TJColumn Add()
		{
			TJColumn result = base.Add() as TJColumn;
			return result;
		}

		public void AddAllFields()
		{
			// Works only when the grid, its data source and its dataset all exist; otherwise the
			// collection is simply cleared.
			if ((FGrid != null) && (FGrid.DataSource != null) && (FGrid.DataSource.DataSet != null))
			{
				TModalResult Answer;
				// An empty grid skips the prompt and acts as Yes. Otherwise Yes replaces the
				// existing columns, No appends the field columns after them, and Cancel leaves
				// everything unchanged.
				if (FGrid.Columns.Count == 0)
				{
					Answer = TModalResult.mrYes;
				}
				else
				{
					Answer = (TModalResult) Dialogs.MessageDlg(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(global::TorveLix.Vcl.Units.JRTLConsts), "TorveLix.Vcl.JRTLConsts:SConfirmDeleteItem"), TMsgDlgType.mtInformation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0);
				}
				if (Answer != TModalResult.mrCancel)
				{
					// BeginLayout/EndLayout bracket the rebuild, with EndLayout in finally so the
					// grid's layout lock is released even if adding columns throws.
					FGrid.BeginLayout();
					try
					{
						if (Answer == TModalResult.mrYes)
						{
							Clear();
						}
						AddFieldColumns(this, FGrid.DataSource.DataSet.Fields, 0);
					}
					finally
					{
						FGrid.EndLayout();
					}
				}
			}
			else
			{
				Clear();
			}
		}

		/// <summary>
		/// BeginUpdate groups the per-column resets into one update, and EndUpdate runs in finally
		/// even if a reset throws.
		/// </summary>
		public void RestoreDefaults()
		{
			BeginUpdate();
			try
			{
				for (int i = 0, _stop = Count - 1; i <= _stop; i++)
				{
					this[i].RestoreDefaults();
				}
			}
			finally
			{
				EndUpdate();
			}
			return;
		}

		/// <summary>
		/// Unlike AddAllFields, this never asks: existing columns are always discarded before the
		/// field columns are regenerated.
		/// </summary>
		public void RebuildColumns()
		{
			if ((FGrid != null) && (FGrid.DataSource != null) && (FGrid.DataSource.DataSet != null))
			{
				FGrid.BeginLayout();
				try
				{
					Clear();
					AddRebuiltFieldColumns(this, FGrid.DataSource.DataSet.Fields, 0);
				}
				finally
				{
					FGrid.EndLayout();
				}
			}
			else
			{
				Clear();
			}
		}

		public void SaveToStream(TStream S)
		{
			// The columns are handed to a holder component, so the standard component writer can
			// stream them; the holder is freed even if writing fails.
			ColumnsHolder Holder = new ColumnsHolder(null);
			try
			{
				Holder.Columns = this;
				S.WriteComponent(Holder);
			}
			finally
			{
				Holder.Free();
			}
		}

		public void SaveToFile([In] string Filename)
		{
			// The file is opened in create mode (65535), and the stream is freed in finally even
			// if streaming throws.
			TStream Stream = new TFileStream(Filename, 65535);
			try
			{
				SaveToStream(Stream);
			}
			finally
			{
				Stream.Free();
			}
		}

		public void LoadFromStream(TStream S)
		{
			// Reads into a fresh collection from the grid's CreateColumns and copies into this
			// collection only after ReadComponent returns, so a read that throws leaves the
			// current columns as they were. The temporary collection and the holder are both freed
			// in finally.
			ColumnsHolder Holder = new ColumnsHolder(null);
			try
			{
				Holder.Columns = FGrid.CreateColumns();
				S.ReadComponent(Holder);
				Assign(Holder.Columns);
			}
			finally
			{
				Holder.Columns.Free();
				Holder.Free();
			}
		}

		public void LoadFromFile([In] string Filename)
		{
			// The stream is freed in finally even if loading throws.
			TFileStream Stream = new TFileStream(Filename, 0);
			try
			{
				LoadFromStream(Stream);
			}
			finally
			{
				Stream.Free();
			}
		}
		/// <summary>
		/// Makes sure the JDBGrid unit's static constructor has run before the collection type is
		/// used.
		/// </summary>
		static TJDBGridColumns()
		{
			RuntimeHelpers.RunClassConstructor(typeof(global::TorveLix.Vcl.Units.JDBGrid).TypeHandle);
		}
	}
}
