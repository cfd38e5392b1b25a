// Stand-in for VCL.NET's Borland.Delphi RTL glue: metaclasses (ClassRef), TObject's class helper, LongBool, the compiler's attributes and the System unit.
using System;
using System.Collections.Generic;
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
	// A Delphi metaclass ("class of T"): subclasses set FInstanceTypeHandle in their ctor.
	public partial class ClassRef
	{
		public ClassRef() { }
		protected internal ClassRef FClassParent;
		protected internal RuntimeTypeHandle FInstanceTypeHandle;

		public Type InstanceType => Type.GetTypeFromHandle(FInstanceTypeHandle);

		// Virtual constructor call: picks the instance type's ctor matching the arguments (non-public too).
		public object CreateInstance(params object[] args) =>
			Activator.CreateInstance(InstanceType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
	}

	// Delphi's 32-bit boolean that Win32 calls return: any non-zero value is true.
	public partial struct LongBool
	{
		internal int FValue;
		public static explicit operator LongBool(int v) => new LongBool { FValue = v };
		public static implicit operator bool(LongBool b) => b.FValue != 0;
		public static bool operator !=(LongBool a, LongBool b) => !(a == b);
	}

	// [MessageMethod(id)] marks a message handler; TControl.Dispatch and TObjectHelper.Dispatch look it up.
	public partial class MessageMethodAttribute : System.Attribute
	{
		public int MessageID;
		public MessageMethodAttribute() { }
		public MessageMethodAttribute(int MessageID) { this.MessageID = MessageID; }
	}
	// The remaining compiler attributes only carry metadata nobody reads.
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

	// TObject's methods for every .NET object (VCL.NET's TObject is System.Object).
	public static partial class TObjectHelper
	{
		static readonly Dictionary<Type, ClassRef> FClassRefs = new Dictionary<Type, ClassRef>();

		public static Type ClassInfo(ClassRef AClass) => AClass.InstanceType;
		public static string ClassName(ClassRef AClass) => AClass.InstanceType.Name;
		// Delphi compares class names case-insensitively.
		public static bool ClassNameIs(ClassRef AClass, string Name) => string.Equals(ClassName(AClass), Name, StringComparison.OrdinalIgnoreCase);
		public static ClassRef ClassParent(ClassRef AClass)
		{
			if (AClass.FClassParent != null)
				return AClass.FClassParent;
			Type b = AClass.InstanceType?.BaseType;
			return b == null ? null : ClassOf(b);
		}
		public static ClassRef ClassType(object AObject) => AObject == null ? null : ClassOf(AObject.GetType());

		// The metaclass of a type: its own nested ClassRef subclass whose instance names exactly this type
		// (a static singleton of it if one is set, so identities match). A type without its own metaclass
		// gets the nearest base's one (so e.g. a derived grid still has the GridFactory of its base);
		// a type with none in its whole chain gets a plain ClassRef.
		public static ClassRef ClassOf(Type T)
		{
			lock (FClassRefs)
			{
				if (FClassRefs.TryGetValue(T, out ClassRef result))
					return result;
				result = OwnMetaclass(T);
				if (result == null)
				{
					for (Type b = T.BaseType; b != null && result == null; b = b.BaseType)
						result = OwnMetaclass(b);
					if (result == null)
						result = new ClassRef { FInstanceTypeHandle = T.TypeHandle };
				}
				FClassRefs[T] = result;
				return result;
			}
		}

		static ClassRef OwnMetaclass(Type T)
		{
			foreach (Type n in T.GetNestedTypes(BindingFlags.Public))
			{
				if (!typeof(ClassRef).IsAssignableFrom(n) || n.IsAbstract || n.ContainsGenericParameters)
					continue;
				// A singleton the metaclass keeps (Instance, Prototype, __nb235…) is preferred.
				foreach (MemberInfo m in n.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
				{
					object v = m is FieldInfo f && f.FieldType == n ? f.GetValue(null)
						: m is PropertyInfo p && p.PropertyType == n && p.GetIndexParameters().Length == 0 ? p.GetValue(null) : null;
					if (v is ClassRef r && r.FInstanceTypeHandle.Equals(T.TypeHandle))
						return r;
				}
				if (n.GetConstructor(Type.EmptyTypes) == null)
					continue;
				ClassRef c = (ClassRef)Activator.CreateInstance(n);
				if (c.FInstanceTypeHandle.Equals(T.TypeHandle))
					return c;
			}
			return null;
		}

		// Sends a message object to the most-derived [MessageMethod(Msg)] handler, else DefaultHandler.
		public static void Dispatch(object AObject, ref object Message)
		{
			object id = Message?.GetType().GetField("Msg")?.GetValue(Message);
			if (id == null)
				return;
			for (Type t = AObject.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var a = m.GetCustomAttribute<MessageMethodAttribute>();
					if (a == null || a.MessageID != Convert.ToInt32(id) || m.GetParameters().Length != 1)
						continue;
					object[] args = { Message };
					m.Invoke(AObject, args);
					Message = args[0];
					return;
				}
			MethodInfo dh = AObject.GetType().GetMethod("DefaultHandler", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(object).MakeByRefType() }, null);
			if (dh != null)
			{
				object[] args = { Message };
				dh.Invoke(AObject, args);
				Message = args[0];
			}
		}

		// .NET has no field addresses: the field's current value is returned.
		public static object FieldAddress(object AObject, string AName) =>
			AObject.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase)?.GetValue(AObject);

		// Free = the object's destructor: its most-derived public Destroy() (TComponent, TCollection(Item),
		// TDataLink, image lists, streams...), else Dispose(). Nil is allowed, as in Delphi.
		public static void Free(this object AObject)
		{
			if (AObject == null)
				return;
			for (Type t = AObject.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod("Destroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try { m.Invoke(AObject, null); }
					catch (TargetInvocationException e) { global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return;
				}
			}
			if (AObject is IDisposable d)
				d.Dispose();
			else
			{
				MethodInfo m = AObject.GetType().GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try { m.Invoke(AObject, null); }
					catch (TargetInvocationException e) { global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				}
			}
		}

		public static bool InheritsFrom(ClassRef AClass, ClassRef AParent) =>
			AParent != null && AParent.InstanceType.IsAssignableFrom(AClass.InstanceType);
		public static MemberInfo MethodAddress(ClassRef AClass, string AName) =>
			AClass.InstanceType.GetMethod(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
		public static string MethodName(ClassRef AClass, MemberInfo ACode) => ACode?.Name ?? "";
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
	// Delphi's System unit: string comparison and resourcestring loading.
	public static partial class System
	{
		// resourcestring lookup: Ident is "Unit.Name:Ident"; the text is UnitType's static field or
		// property Ident. An unknown ident yields the ident itself, as a missing resource would show.
		public static string __n1ed976cf218efd4876055e6d(Type UnitType, string Ident) => LoadResString(UnitType, Ident);
		// The compiler's string compare (s1 = s2, s1 < s2): ordinal, nil = ''.
		public static int __n5c13c701d68c16d38d30a747(string S1, string S2) => string.CompareOrdinal(S1 ?? "", S2 ?? "");
		public static string LoadResString(Type UnitType, string Ident)
		{
			string name = Ident.Substring(Ident.LastIndexOf(':') + 1);
			const BindingFlags F = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			object v = UnitType.GetField(name, F)?.GetValue(null) ?? UnitType.GetProperty(name, F)?.GetValue(null);
			return v?.ToString() ?? name;
		}
	}
}
