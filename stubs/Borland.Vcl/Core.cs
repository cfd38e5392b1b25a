// Stand-in for VCL.NET's TComponent (System.ComponentModel.Component with VCL's virtuals) and small glue.
using System;
using System.ComponentModel;
using Borland.Vcl.Design;

namespace Borland.Delphi
{
	public partial struct LongBool
	{
		public static bool operator ==(LongBool a, LongBool b) => throw new NotImplementedException();
		public override bool Equals(object o) => o is LongBool b && this == b;
		public override int GetHashCode() => 0;
	}
}

namespace Borland.Vcl
{
	public partial class TComponent : Component
	{
		public TComponent() { }
		public TComponent(Component AOwner) { }
	}

	public partial class TCollection
	{
		protected internal virtual void Update(TCollectionItem Item) { }
	}

	public partial class TCollectionItem
	{
		public TCollectionItem(TCollection Collection) { }
	}

	public abstract partial class TCustomGrid
	{
		public TCustomGrid(Component AOwner) { }
		public void set_TabStops(int Index, bool Value) { throw new NotImplementedException(); }
		protected internal virtual bool CanGridAcceptKey(ushort Key, TShiftState Shift) { throw new NotImplementedException(); }
	}

	public partial class TControl
	{
		TPopupMenu IControl.GetPopupMenu() => PopupMenu;
	}

}

namespace Borland.Vcl.Design
{
	public partial class TDesignerSelections
	{
		public int Add(MarshalByRefObject Item) => throw new NotImplementedException();
	}
}
