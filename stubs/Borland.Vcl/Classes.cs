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
	public partial interface __n55dcf512b8b3d981086a5e3e
	{
		void AssignTo(MarshalByRefObject Dest);
		void DefineProperties(TFiler Filer);
		MarshalByRefObject GetOwner();
	}
	public partial interface IDesignerNotify
	{
	}
	public partial class TBits
	{
		public TBits() { }
		public bool get_Bits(int Index) { throw new NotImplementedException(); }
		public int OpenBit() { throw new NotImplementedException(); }
		public void set_Bits(int Index, bool Value) { throw new NotImplementedException(); }
		public int Size { get; set; }
	}
	public partial class TCollection : System.MarshalByRefObject
	{
		public TCollection() { }
		public TCollection(ClassRef ItemClass) { }
		public TCollectionItem Add() { throw new NotImplementedException(); }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public virtual void BeginUpdate() { throw new NotImplementedException(); }
		public void Clear() { throw new NotImplementedException(); }
		public int Count { get; set; }
		public virtual void EndUpdate() { throw new NotImplementedException(); }
		public TCollectionItem get_Items(int Index) { throw new NotImplementedException(); }
		protected internal virtual MarshalByRefObject GetOwner() { throw new NotImplementedException(); }
		[System.Runtime.CompilerServices.IndexerName("Item")] public TCollectionItem this[int Index] { get => throw new NotImplementedException(); }
		public partial class __n9b6f30f05d18bef4c68d63d9 : ClassRef
		{
			public __n9b6f30f05d18bef4c68d63d9() { }
			public static TCollection.__n9b6f30f05d18bef4c68d63d9 __nb235c1e93c71e7796b98d39c { get; set; }
		}
	}
	public partial class TCollectionItem : System.MarshalByRefObject
	{
		public TCollectionItem() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public void Changed(bool AllItems) { throw new NotImplementedException(); }
		public TCollection Collection { get; set; }
		public virtual void Destroy() { throw new NotImplementedException(); }
		public string DisplayName { get; set; }
		protected internal bool Disposed_;
		protected internal virtual string GetDisplayName() { throw new NotImplementedException(); }
		public int Index { get; set; }
		protected internal virtual void SetIndex(int Value) { throw new NotImplementedException(); }
	}
	public static partial class TComponentHelper
	{
		public static void FreeNotification(this Component Self, Component AComponent) { throw new NotImplementedException(); }
		public static int get_ComponentCount(Component Self) { throw new NotImplementedException(); }
		public static Component get_Components(Component Self, int Index) { throw new NotImplementedException(); }
		public static TComponentState get_ComponentState(Component Self) { throw new NotImplementedException(); }
		public static Component get_Owner(Component Self) { throw new NotImplementedException(); }
		public static void RemoveFreeNotification(this Component Self, Component AComponent) { throw new NotImplementedException(); }
	}
	[Flags] public enum TComponentState : ushort { csLoading = 1, csReading = 2, csWriting = 4, csDestroying = 8, csDesigning = 16 }
	public partial class TFiler : System.MarshalByRefObject
	{
		public TFiler() { }
		public MarshalByRefObject Ancestor { get; set; }
		public virtual void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData) { throw new NotImplementedException(); }
	}
	public partial class TFileStream : TStream
	{
		public TFileStream() { }
		public TFileStream(string FileName, ushort Mode) { }
	}
	public partial class TList
	{
		public TList() { }
		public int Add(object Item) { throw new NotImplementedException(); }
		public virtual void Clear() { throw new NotImplementedException(); }
		public int Count { get; set; }
		public void Delete(int Index) { throw new NotImplementedException(); }
		public object get_Items(int Index) { throw new NotImplementedException(); }
		public void Insert(int Index, object Item) { throw new NotImplementedException(); }
		protected internal virtual void Notify(object Instance, TListNotification Action) { throw new NotImplementedException(); }
		public int Remove(object Item) { throw new NotImplementedException(); }
		[System.Runtime.CompilerServices.IndexerName("Item")] public object this[int Index] { get => throw new NotImplementedException(); }
	}
	public enum TListNotification : int { lnAdded, lnExtracted, lnDeleted }
	public partial class TMemoryStream : TStream
	{
		public TMemoryStream() { }
		public void Clear() { throw new NotImplementedException(); }
	}
	public delegate void TNotifyEvent(object Sender);
	public enum TOperation : int { opInsert, opRemove }
	public static partial class TPersistentHelper
	{
		public static void Assign(MarshalByRefObject Self, MarshalByRefObject Source) { throw new NotImplementedException(); }
		public static void AssignTo(MarshalByRefObject Self, MarshalByRefObject Dest) { throw new NotImplementedException(); }
		public static void Create(MarshalByRefObject Self) { throw new NotImplementedException(); }
		public static void DefineProperties(MarshalByRefObject Self, TFiler Filer) { throw new NotImplementedException(); }
		public static string GetNamePath(MarshalByRefObject Self) { throw new NotImplementedException(); }
		public static MarshalByRefObject GetOwner(MarshalByRefObject Self) { throw new NotImplementedException(); }
		public static IDesignerNotify GetRootDesigner(MarshalByRefObject Self) { throw new NotImplementedException(); }
	}
	public partial struct TPoint
	{
		public int X;
		public int Y;
	}
	public partial class TReader : TFiler
	{
		public TReader() { }
		public void ReadCollection(TCollection Collection) { throw new NotImplementedException(); }
		public TValueType ReadValue() { throw new NotImplementedException(); }
	}
	public delegate void TReaderProc(TReader Reader);
	public partial struct TRect
	{
		public int Bottom;
		public TPoint BottomRight { get; set; }
		public int Left;
		public int Right;
		public int Top;
	}
	public partial struct TSmallPoint
	{
	}
	public partial class TStream : System.MarshalByRefObject
	{
		public TStream() { }
		public Component ReadComponent(Component Instance) { throw new NotImplementedException(); }
		public long Size { get; set; }
		public void WriteComponent(Component Instance) { throw new NotImplementedException(); }
	}
	public partial class TStringList : TStrings
	{
		public TStringList() { }
	}
	public partial class TStrings : System.MarshalByRefObject
	{
		public TStrings() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public int Count { get; set; }
		[System.Runtime.CompilerServices.IndexerName("Item")] public string this[int Index] { get => throw new NotImplementedException(); }
	}
	public partial class TSysLocale
	{
		public TSysLocale() { }
		public bool FarEast;
		public int PriLangID;
	}
	public enum TValueType : int { vaNull, vaList, vaInt8, vaInt16, vaInt32, vaExtended, vaString, vaIdent, vaFalse, vaTrue, vaBinary, vaSet, vaLString, vaNil, vaCollection }
	public partial class TWriter : TFiler
	{
		public TWriter() { }
		public void WriteCollection(TCollection Value) { throw new NotImplementedException(); }
	}
	public delegate void TWriterProc(TWriter Writer);
}

namespace Borland.Vcl.Units
{
	public static partial class Classes
	{
		public static bool CollectionsEqual(TCollection C1, TCollection C2, Component Owner1, Component Owner2) { throw new NotImplementedException(); }
		public static void RegisterComponents(string Page, ClassRef[] ComponentClasses) { throw new NotImplementedException(); }
	}
	public static partial class Consts
	{
		public static string SFixedColTooBig { get; set; }
		public static string SIndexOutOfRange { get; set; }
	}
	public static partial class Math
	{
		public static int Max(int A, int B) { throw new NotImplementedException(); }
	}
	public static partial class SysUtils
	{
		public static void Assert(string Message, string FileName, int LineNumber) { throw new NotImplementedException(); }
		public static bool FileExists(string FileName) { throw new NotImplementedException(); }
		public static void FreeAndNil(ref object Obj) { throw new NotImplementedException(); }
		public static TSysLocale SysLocale { get; set; }
		public static string Trim(string S) { throw new NotImplementedException(); }
		public static string UpperCase(string S) { throw new NotImplementedException(); }
	}
	public static partial class Types
	{
		public static TRect EmptyRect { get; set; }
		public static bool OffsetRect(ref TRect Rect, int DX, int DY) { throw new NotImplementedException(); }
		public static TPoint Point(int X, int Y) { throw new NotImplementedException(); }
		public static bool PtInRect(TRect Rect, TPoint P) { throw new NotImplementedException(); }
		public static TRect Rect(int Left, int Top, int Right, int Bottom) { throw new NotImplementedException(); }
	}
	public static partial class Variants
	{
		public static bool VarIsNull(object V) { throw new NotImplementedException(); }
		public static string VarToStr(object V) { throw new NotImplementedException(); }
	}
}

