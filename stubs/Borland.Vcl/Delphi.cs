using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;

namespace Borland.Delphi
{
	public partial class ClassRef
	{
		public ClassRef() { }
		protected internal ClassRef FClassParent;
		protected internal RuntimeTypeHandle FInstanceTypeHandle;
	}
	public partial struct LongBool
	{
		public static explicit operator LongBool(int v) => throw new NotImplementedException();
		public static implicit operator bool(LongBool b) => throw new NotImplementedException();
		public static bool operator !=(LongBool a, LongBool b) => throw new NotImplementedException();
	}
	public partial class MessageMethodAttribute : System.Attribute
	{
		public MessageMethodAttribute() { }
		public MessageMethodAttribute(int MessageID) { }
	}
	public partial class TAliasTypeAttribute : System.Attribute
	{
		public TAliasTypeAttribute() { }
		public TAliasTypeAttribute(Type AliasedType) { }
	}
	public partial class TIdentifierAttribute : System.Attribute
	{
		public TIdentifierAttribute() { }
		public TIdentifierAttribute(string Name) { }
	}
	public partial class TMethodAttribute : System.Attribute
	{
		public TMethodAttribute() { }
		public TMethodAttribute(uint Kind) { }
	}
	public static partial class TObjectHelper
	{
		public static Type ClassInfo(ClassRef AClass) { throw new NotImplementedException(); }
		public static string ClassName(ClassRef AClass) { throw new NotImplementedException(); }
		public static bool ClassNameIs(ClassRef AClass, string Name) { throw new NotImplementedException(); }
		public static ClassRef ClassParent(ClassRef AClass) { throw new NotImplementedException(); }
		public static ClassRef ClassType(object AObject) { throw new NotImplementedException(); }
		public static void Dispatch(object AObject, ref object Message) { throw new NotImplementedException(); }
		public static object FieldAddress(object AObject, string AName) { throw new NotImplementedException(); }
		public static void Free(this object AObject) { throw new NotImplementedException(); }
		public static bool InheritsFrom(ClassRef AClass, ClassRef AParent) { throw new NotImplementedException(); }
		public static MemberInfo MethodAddress(ClassRef AClass, string AName) { throw new NotImplementedException(); }
		public static string MethodName(ClassRef AClass, MemberInfo ACode) { throw new NotImplementedException(); }
	}
	public partial class TSetElementTypeAttribute : System.Attribute
	{
		public TSetElementTypeAttribute() { }
		public TSetElementTypeAttribute(Type ElementType) { }
	}
	public partial class TUnitNameAttribute : System.Attribute
	{
		public TUnitNameAttribute() { }
		public TUnitNameAttribute(string UnitName) { }
	}
}

namespace Borland.Delphi.Units
{
	public static partial class System
	{
		public static string __n1ed976cf218efd4876055e6d(Type UnitType, string Ident) { throw new NotImplementedException(); }
		public static int __n5c13c701d68c16d38d30a747(string S1, string S2) { throw new NotImplementedException(); }
		public static string LoadResString(Type UnitType, string Ident) { throw new NotImplementedException(); }
	}
}

