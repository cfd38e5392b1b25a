// Stand-in for VCL.NET's Classes unit (TList, TStrings, TBits, TCollection, streams, component streaming) and the small RTL units SysUtils, Types, Math, Variants, Consts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace Borland.Vcl
{
	// TPersistent's protected virtuals for classes that get TPersistent through the class helper:
	// TPersistentHelper calls them through this interface.
	public partial interface __n55dcf512b8b3d981086a5e3e
	{
		void AssignTo(MarshalByRefObject Dest);
		void DefineProperties(TFiler Filer);
		MarshalByRefObject GetOwner();
	}
	public partial interface IDesignerNotify
	{
	}

	// Raised when Assign meets a source it cannot copy (as TPersistent.AssignError).
	public class EConvertError : Exception
	{
		public EConvertError(string Msg) : base(Msg) { }
	}
	// Raised by the stream reader on data it cannot read.
	public class EReadError : Exception
	{
		public EReadError(string Msg) : base(Msg) { }
	}

	// A growable bit array: TGlyphList allocates image slots with it.
	public partial class TBits
	{
		readonly List<bool> FBits = new List<bool>();
		public TBits() { }
		public bool get_Bits(int Index)
		{
			if (Index < 0 || Index >= FBits.Count)
				throw new ArgumentOutOfRangeException(nameof(Index), Consts.SIndexOutOfRange);
			return FBits[Index];
		}
		// Setting a bit beyond Size grows the array, as in VCL.
		public void set_Bits(int Index, bool Value)
		{
			if (Index < 0)
				throw new ArgumentOutOfRangeException(nameof(Index), Consts.SIndexOutOfRange);
			if (Index >= FBits.Count)
				Size = Index + 1;
			FBits[Index] = Value;
		}
		// The first clear bit, or Size when all are set.
		public int OpenBit()
		{
			int i = FBits.IndexOf(false);
			return i < 0 ? FBits.Count : i;
		}
		public int Size
		{
			get => FBits.Count;
			set
			{
				if (value < FBits.Count)
					FBits.RemoveRange(value, FBits.Count - value);
				while (FBits.Count < value)
					FBits.Add(false);
			}
		}
	}

	// Ordered, owned items made through the item class's (TCollection) constructor.
	public partial class TCollection : System.MarshalByRefObject, __n55dcf512b8b3d981086a5e3e
	{
		internal readonly List<TCollectionItem> FItems = new List<TCollectionItem>();
		internal ClassRef FItemClass;
		internal int FUpdateCount;

		public TCollection() { }
		public TCollection(ClassRef ItemClass) { FItemClass = ItemClass; }

		public int Count => FItems.Count;
		public TCollectionItem get_Items(int Index) => FItems[Index];
		[System.Runtime.CompilerServices.IndexerName("Item")] public TCollectionItem this[int Index] { get => FItems[Index]; }

		// The item's ctor inserts it. The update bracket defers the collection's Update(nil) until the
		// item's constructor has finished (Delphi's item ctors lock their grid before inheriting;
		// C# runs the base ctor first, so the change must not be reported mid-construction).
		public TCollectionItem Add()
		{
			TCollectionItem result;
			BeginUpdate();
			try
			{
				result = (TCollectionItem)Activator.CreateInstance(FItemClass.InstanceType,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
			}
			finally
			{
				EndUpdate();
			}
			return result;
		}

		public virtual void Assign(MarshalByRefObject Source)
		{
			if (Source is TCollection src)
			{
				BeginUpdate();
				try
				{
					Clear();
					for (int i = 0; i < src.Count; i++)
						Add().Assign(src[i]);
				}
				finally
				{
					EndUpdate();
				}
			}
			else
				TPersistentHelper.Assign(this, Source);
		}

		public virtual void BeginUpdate() { FUpdateCount++; }
		public virtual void EndUpdate()
		{
			FUpdateCount--;
			Changed();
		}
		// Update(nil) = everything changed; suppressed while updating.
		protected internal void Changed()
		{
			if (FUpdateCount == 0)
				Update(null);
		}
		protected internal virtual void Update(TCollectionItem Item) { }

		public void Clear()
		{
			if (FItems.Count == 0)
				return;
			BeginUpdate();
			try
			{
				while (FItems.Count > 0)
					FItems[FItems.Count - 1].Free();
			}
			finally
			{
				EndUpdate();
			}
		}

		public virtual void Destroy()
		{
			FUpdateCount = 1;
			while (FItems.Count > 0)
				FItems[FItems.Count - 1].Free();
		}

		internal void InsertItem(TCollectionItem Item)
		{
			FItems.Add(Item);
			Item.FCollection = this;
			Changed();
		}

		internal void RemoveItem(TCollectionItem Item)
		{
			FItems.Remove(Item);
			Item.FCollection = null;
			Changed();
		}

		protected internal virtual MarshalByRefObject GetOwner() => null;
		protected internal virtual void DefineProperties(TFiler Filer) { }
		protected internal virtual void AssignTo(MarshalByRefObject Dest) => TPersistentHelper.AssignTo(this, Dest);
		void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) => AssignTo(Dest);
		void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) => DefineProperties(Filer);
		MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner() => GetOwner();

		// TCollectionClass, with its singleton.
		public partial class __n9b6f30f05d18bef4c68d63d9 : ClassRef
		{
			public __n9b6f30f05d18bef4c68d63d9() { FInstanceTypeHandle = typeof(TCollection).TypeHandle; }
			public static TCollection.__n9b6f30f05d18bef4c68d63d9 __nb235c1e93c71e7796b98d39c { get; } = new TCollection.__n9b6f30f05d18bef4c68d63d9();
		}
	}

	public partial class TCollectionItem : System.MarshalByRefObject
	{
		internal TCollection FCollection;
		bool FDestroyed;
		protected internal bool Disposed_;

		public TCollectionItem() { }
		public TCollectionItem(TCollection Collection) { this.Collection = Collection; }

		// Collection, Index and DisplayName are public, not published: [Browsable(false)] keeps them out of streaming.
		[Browsable(false)]
		public TCollection Collection
		{
			get => FCollection;
			set
			{
				if (value == FCollection)
					return;
				FCollection?.RemoveItem(this);
				value?.InsertItem(this);
			}
		}
		[Browsable(false)]
		public int Index
		{
			get => FCollection?.FItems.IndexOf(this) ?? -1;
			set => SetIndex(value);
		}
		// Moves the item within its collection.
		protected internal virtual void SetIndex(int Value)
		{
			int cur = Index;
			if (cur >= 0 && cur != Value)
			{
				FCollection.FItems.RemoveAt(cur);
				FCollection.FItems.Insert(global::System.Math.Clamp(Value, 0, FCollection.FItems.Count), this);
				Changed(true);
			}
		}
		[Browsable(false)]
		public string DisplayName
		{
			get => GetDisplayName();
			set => SetDisplayName(value);
		}
		protected internal virtual string GetDisplayName() => GetType().Name;
		protected internal virtual void SetDisplayName(string Value) { Changed(false); }

		public virtual void Assign(MarshalByRefObject Source) => TPersistentHelper.Assign(this, Source);

		// Tells the collection: Update(nil) for all items, Update(this) for this one; not while updating.
		public void Changed(bool AllItems)
		{
			if (FCollection != null && FCollection.FUpdateCount == 0)
				FCollection.Update(AllItems ? null : this);
		}

		// Freeing an item takes it out of its collection.
		public virtual void Destroy()
		{
			if (FDestroyed)
				return;
			FDestroyed = true;
			Collection = null;
		}
	}

	[Flags] public enum TComponentState : ushort { csLoading = 1, csReading = 2, csWriting = 4, csDestroying = 8, csDesigning = 16 }

	// Base of TReader/TWriter: the stream, the root being streamed and the DefineProperty hook.
	public partial class TFiler : System.MarshalByRefObject
	{
		internal TStream FStream;
		internal Component FRoot;
		internal string FPropPath = "";		// "Title." while the sub-properties of a nested object are streamed
		public TFiler() { }
		public MarshalByRefObject Ancestor { get; set; }
		public virtual void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData) { }

		// Which public properties stream, and how (VCL streams its published ones; the stand-in takes the
		// public read/write ones not marked [Browsable(false)]; Parent/Handle/Site are run-time only in VCL
		// and Name is in the component header).
		internal enum Kind { None, Simple, Strings, Collection, Reference, Nested }
		static readonly HashSet<string> FRunTimeOnly = new HashSet<string> { "Name", "Parent", "Handle", "Site" };

		internal static Kind KindOf(PropertyInfo p)
		{
			Type t = p.PropertyType;
			bool w = p.SetMethod != null && p.SetMethod.IsPublic;
			if (t == typeof(string) || t == typeof(bool) || t == typeof(char) || t.IsEnum || t.IsPrimitive || t == typeof(decimal))
				return w && t != typeof(IntPtr) && t != typeof(UIntPtr) ? Kind.Simple : Kind.None;
			if (typeof(TStrings).IsAssignableFrom(t))
				return Kind.Strings;
			if (typeof(TCollection).IsAssignableFrom(t))
				return Kind.Collection;
			if (typeof(Component).IsAssignableFrom(t))
				return w ? Kind.Reference : Kind.None;
			// Persistent sub-objects (fonts, column titles) stream their own properties as "Prop.Sub".
			if (typeof(TGraphicsObject).IsAssignableFrom(t) || typeof(__n55dcf512b8b3d981086a5e3e).IsAssignableFrom(t))
				return Kind.Nested;
			return Kind.None;
		}

		// Most-derived definition of each property, base class properties first (VCL's order).
		internal static List<PropertyInfo> Published(Type T)
		{
			var chain = new List<Type>();
			for (Type x = T; x != null && x != typeof(Component) && x != typeof(MarshalByRefObject) && x != typeof(object); x = x.BaseType)
				chain.Insert(0, x);
			var list = new List<PropertyInfo>();
			var index = new Dictionary<string, int>();
			foreach (Type x in chain)
				foreach (PropertyInfo p in x.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (p.GetIndexParameters().Length > 0 || p.GetMethod == null || !p.GetMethod.IsPublic || FRunTimeOnly.Contains(p.Name))
						continue;
					bool hidden = p.GetCustomAttribute<BrowsableAttribute>()?.Browsable == false || KindOf(p) == Kind.None;
					if (index.TryGetValue(p.Name, out int i))
						list[i] = hidden ? null : p;
					else
					{
						index[p.Name] = list.Count;
						list.Add(hidden ? null : p);
					}
				}
			return list.Where(p => p != null).ToList();
		}

		internal static PropertyInfo FindProperty(Type T, string Name)
		{
			for (Type x = T; x != null; x = x.BaseType)
			{
				PropertyInfo p = x.GetProperty(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
				if (p != null && p.GetIndexParameters().Length == 0)
					return p;
			}
			return null;
		}

		// An object's DefineProperties: the component virtual, or TPersistent's through the protocol interface.
		internal void CallDefineProperties(object Instance)
		{
			if (Instance is TComponent c)
				c.DefineProperties(this);
			else if (Instance is __n55dcf512b8b3d981086a5e3e p)
				p.DefineProperties(this);
		}

		internal static object Unwrap(Func<object> F)
		{
			try { return F(); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}
	}

	// Binary component stream format (the stand-in's own, VCL-like):
	//   "TPF0", class name, component name, property list.
	//   property list = { name value } then a vaNull byte; names are length-prefixed UTF-8 and never empty.
	//   value = a TValueType byte and its data: vaString/vaIdent a string (enums as their names),
	//   vaInt32 an Int64 (any integer type), vaExtended a double, vaTrue/vaFalse/vaNil nothing,
	//   vaList strings then vaNull (TStrings), vaCollection { vaList property-list } then vaNull.
	//   A nested object's properties appear as "Title.Caption"; component references as vaIdent Name.
	public partial class TWriter : TFiler
	{
		BinaryWriter FWriter;
		HashSet<string> FProbe;		// set while DefineProperties is asked only for the names it defines

		public TWriter() { }
		public TWriter(TStream Stream) { FStream = Stream; }
		BinaryWriter W => FWriter ??= new BinaryWriter(FStream.FStream, Encoding.UTF8, true);

		public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
		{
			if (FProbe != null)
				FProbe.Add(Name);
			else if (HasData && WriteData != null)
			{
				WritePropName(Name);
				WriteData(this);
			}
		}

		public void WriteValue(TValueType Value) => W.Write((byte)Value);
		public void WritePropName(string Name) => W.Write(FPropPath + Name);
		public void WriteString(string Value) { WriteValue(TValueType.vaString); W.Write(Value ?? ""); }
		public void WriteIdent(string Value) { WriteValue(TValueType.vaIdent); W.Write(Value); }
		public void WriteInteger(long Value) { WriteValue(TValueType.vaInt32); W.Write(Value); }
		public void WriteFloat(double Value) { WriteValue(TValueType.vaExtended); W.Write(Value); }
		public void WriteBoolean(bool Value) => WriteValue(Value ? TValueType.vaTrue : TValueType.vaFalse);
		public void WriteListBegin() => WriteValue(TValueType.vaList);
		public void WriteListEnd() => WriteValue(TValueType.vaNull);

		// vaCollection, each item's properties as a list, end of list; nil writes an empty collection.
		public void WriteCollection(TCollection Value)
		{
			WriteValue(TValueType.vaCollection);
			string path = FPropPath;
			FPropPath = "";
			try
			{
				if (Value != null)
					for (int i = 0; i < Value.Count; i++)
					{
						WriteListBegin();
						WriteProperties(Value[i]);
						WriteListEnd();
					}
			}
			finally
			{
				FPropPath = path;
			}
			WriteListEnd();
		}

		internal void WriteRootComponent(Component Instance)
		{
			FRoot = Instance;
			var c = Instance as TComponent;
			if (c != null)
				c.FComponentState |= TComponentState.csWriting;
			try
			{
				W.Write(Encoding.ASCII.GetBytes("TPF0"));
				W.Write(Instance.GetType().Name);
				W.Write(c?.Name ?? "");
				WriteProperties(Instance);
				WriteListEnd();
				W.Flush();
			}
			finally
			{
				if (c != null)
					c.FComponentState &= ~TComponentState.csWriting;
			}
		}

		// Public properties (stored_X() permitting), then DefineProperties. A name the object also defines
		// through DefineProperty is left to it (stands in for VCL's "stored False" on such properties).
		public void WriteProperties(object Instance)
		{
			FProbe = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			CallDefineProperties(Instance);
			HashSet<string> defined = FProbe;
			FProbe = null;
			foreach (PropertyInfo p in Published(Instance.GetType()))
				if (!defined.Contains(p.Name) && IsStored(Instance, p))
					WriteProperty(Instance, p);
			CallDefineProperties(Instance);
			W.Flush();
		}

		static bool IsStored(object Instance, PropertyInfo p)
		{
			MethodInfo m = Instance.GetType().GetMethod("stored_" + p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null && m.ReturnType == typeof(bool) && !(bool)Unwrap(() => m.Invoke(Instance, null)))
				return false;
			return !IsDefault(Instance, p);
		}

		// VCL's "default" specifier (VCL.NET: [DefaultValue]): an ordinal equal to it is not written.
		// Booleans carry it as an ordinal (True is -1).
		static bool IsDefault(object Instance, PropertyInfo p)
		{
			var d = p.GetCustomAttribute<DefaultValueAttribute>();
			if (d == null || d.Value == null || p.PropertyType == typeof(string))
				return false;
			object v;
			try
			{
				v = Unwrap(() => p.GetValue(Instance));
			}
			catch (NotImplementedException)
			{
				return false;
			}
			if (v is bool b)
				return d.Value is bool db ? b == db : b == (Convert.ToInt64(d.Value) != 0);
			if (v is Enum || v is IConvertible && !(v is double || v is float || v is decimal))
				return Convert.ToInt64(v) == Convert.ToInt64(d.Value);
			return false;
		}

		void WriteProperty(object Instance, PropertyInfo p)
		{
			object v;
			try
			{
				v = Unwrap(() => p.GetValue(Instance));
			}
			catch (NotImplementedException)
			{
				return;		// a skeleton member elsewhere in the stand-in: nothing to store
			}
			switch (KindOf(p))
			{
				case Kind.Simple:
					WritePropName(p.Name);
					if (v is string || v is char)
						WriteString(v.ToString());
					else if (v is bool b)
						WriteBoolean(b);
					else if (v is Enum)
						WriteIdent(v.ToString());
					else if (v is double || v is float || v is decimal)
						WriteFloat(Convert.ToDouble(v));
					else
						WriteInteger(v is ulong u ? unchecked((long)u) : Convert.ToInt64(v));
					break;
				case Kind.Strings:
					if (v == null)
						return;
					WritePropName(p.Name);
					WriteListBegin();
					var s = (TStrings)v;
					for (int i = 0; i < s.Count; i++)
						WriteString(s[i]);
					WriteListEnd();
					break;
				case Kind.Collection:
					if (v == null)
						return;
					WritePropName(p.Name);
					WriteCollection((TCollection)v);
					break;
				case Kind.Reference:
					// Only named components can be found again when reading.
					if (v is TComponent c && !string.IsNullOrEmpty(c.Name) && c != FRoot)
					{
						WritePropName(p.Name);
						WriteIdent(c.Name);
					}
					break;
				case Kind.Nested:
					if (v == null)
						return;
					string path = FPropPath;
					FPropPath = path + p.Name + ".";
					try
					{
						FProbe = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
						CallDefineProperties(v);
						HashSet<string> defined = FProbe;
						FProbe = null;
						foreach (PropertyInfo q in Published(v.GetType()))
							if (!defined.Contains(q.Name) && IsStored(v, q))
								WriteProperty(v, q);
						CallDefineProperties(v);
					}
					finally
					{
						FPropPath = path;
					}
					break;
			}
		}
	}
	public delegate void TWriterProc(TWriter Writer);

	public partial class TReader : TFiler
	{
		BinaryReader FReader;
		string FPropName;	// the name DefineProperty should answer while an unknown property is looked up
		bool FPropDone;

		public TReader() { }
		public TReader(TStream Stream) { FStream = Stream; }
		BinaryReader R => FReader ??= new BinaryReader(FStream.FStream, Encoding.UTF8, true);

		public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
		{
			if (FPropName != null && ReadData != null && string.Equals(Name, FPropName, StringComparison.OrdinalIgnoreCase))
			{
				FPropName = null;
				ReadData(this);
				FPropDone = true;
			}
		}

		// Reads the next value-type marker.
		public TValueType ReadValue() => (TValueType)R.ReadByte();
		public TValueType NextValue()
		{
			int b = FStream.FStream.ReadByte();
			if (b < 0)
				throw new EReadError("Stream read error");
			FStream.FStream.Position--;
			return (TValueType)b;
		}
		public bool EndOfList() => NextValue() == TValueType.vaNull;
		public void ReadListBegin() => Expect(TValueType.vaList);
		public void ReadListEnd() => Expect(TValueType.vaNull);
		void Expect(TValueType T)
		{
			TValueType v = ReadValue();
			if (v != T)
				throw new EReadError($"Invalid stream format: {T} expected, {v} found");
		}
		public string ReadString() { Expect(TValueType.vaString); return R.ReadString(); }
		public string ReadIdent() { Expect(TValueType.vaIdent); return R.ReadString(); }
		public long ReadInteger() { Expect(TValueType.vaInt32); return R.ReadInt64(); }
		public bool ReadBoolean() => ReadValue() == TValueType.vaTrue;

		// Reads the items into Collection (replacing its items, as VCL), inside one update.
		// The vaCollection marker may already have been consumed with ReadValue.
		public void ReadCollection(TCollection Collection)
		{
			if (NextValue() == TValueType.vaCollection)
				ReadValue();
			Collection.BeginUpdate();
			try
			{
				if (!EndOfList())
					Collection.Clear();
				while (!EndOfList())
				{
					TCollectionItem item = Collection.Add();
					ReadListBegin();
					while (!EndOfList())
						ReadProperty(item);
					ReadListEnd();
				}
				ReadListEnd();
			}
			finally
			{
				Collection.EndUpdate();
			}
		}

		// The root is marked csLoading|csReading while its properties are set, then gets Loaded().
		// An existing non-empty Name is kept (the stream's name is only given to an unnamed instance).
		internal Component ReadRootComponent(Component Instance)
		{
			if (Encoding.ASCII.GetString(R.ReadBytes(4)) != "TPF0")
				throw new EReadError("Invalid stream format");
			string cls = R.ReadString(), name = R.ReadString();
			if (Instance == null)
			{
				Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return Type.EmptyTypes; } })
					.FirstOrDefault(x => x.Name == cls && typeof(Component).IsAssignableFrom(x)) ?? throw new EReadError($"Class {cls} not found");
				Instance = (Component)Activator.CreateInstance(t, new object[] { null });
			}
			FRoot = Instance;
			var c = Instance as TComponent;
			const TComponentState Flags = TComponentState.csLoading | TComponentState.csReading;
			if (c != null)
			{
				c.FComponentState |= Flags;
				if (string.IsNullOrEmpty(c.Name))
					c.Name = name;
			}
			try
			{
				while (!EndOfList())
					ReadProperty(Instance);
				ReadListEnd();
			}
			catch
			{
				if (c != null)
					c.FComponentState &= ~Flags;
				throw;
			}
			if (c != null)
			{
				c.FComponentState &= ~TComponentState.csReading;
				c.Loaded();
			}
			return Instance;
		}

		// One "name value" pair: the name's path is followed through nested objects; a name the
		// object defines with DefineProperty goes to its reader, else to the public property.
		public void ReadProperty(object Instance)
		{
			string path = R.ReadString();
			string[] parts = path.Split('.');
			object target = Instance;
			for (int i = 0; i < parts.Length - 1 && target != null; i++)
			{
				PropertyInfo np = FindProperty(target.GetType(), parts[i]) ?? throw new EReadError($"Property {path} does not exist");
				target = Unwrap(() => np.GetValue(target));
			}
			if (target == null)
				throw new EReadError($"Property {path} does not exist");
			string name = parts[parts.Length - 1];
			FPropName = name;
			FPropDone = false;
			try { CallDefineProperties(target); }
			finally { FPropName = null; }
			if (FPropDone)
			{
				FPropDone = false;
				return;
			}
			PropertyInfo p = FindProperty(target.GetType(), name) ?? throw new EReadError($"Property {path} does not exist");
			ReadPropValue(target, p);
		}

		void ReadPropValue(object Instance, PropertyInfo p)
		{
			Type t = p.PropertyType;
			switch (NextValue())
			{
				case TValueType.vaList:
					ReadListBegin();
					var list = new List<string>();
					while (!EndOfList())
						list.Add(ReadString());
					ReadListEnd();
					var s = (TStrings)Unwrap(() => p.GetValue(Instance));
					bool created = s == null;
					if (created)
						s = new TStringList();
					s.Clear();
					foreach (string x in list)
						s.Add(x);
					if (created)
						Set(Instance, p, s);
					break;
				case TValueType.vaCollection:
					var coll = (TCollection)Unwrap(() => p.GetValue(Instance));
					if (coll == null)
						throw new EReadError($"Property {p.Name} has no collection");
					ReadCollection(coll);
					break;
				case TValueType.vaIdent:
					string id = ReadIdent();
					if (t.IsEnum)
						Set(Instance, p, Enum.Parse(t, id, true));
					else
					{
						// A component reference: the root, or a component owned by the root or by its owner.
						Component c = string.Equals((FRoot as TComponent)?.Name, id, StringComparison.OrdinalIgnoreCase) ? FRoot
							: (FRoot as TComponent)?.FindComponent(id) ?? ((FRoot as TComponent)?.FOwner)?.FindComponent(id);
						if (c != null && t.IsInstanceOfType(c))
							Set(Instance, p, c);
					}
					break;
				case TValueType.vaString:
					string str = ReadString();
					Set(Instance, p, t == typeof(char) ? (object)(str.Length > 0 ? str[0] : '\0') : str);
					break;
				case TValueType.vaInt32:
					long n = ReadInteger();
					Set(Instance, p, t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(t == typeof(ulong) ? unchecked((ulong)n) : t == typeof(uint) ? unchecked((uint)n) : (object)n, t));
					break;
				case TValueType.vaExtended:
					ReadValue();
					Set(Instance, p, Convert.ChangeType(R.ReadDouble(), t));
					break;
				case TValueType.vaTrue:
				case TValueType.vaFalse:
					Set(Instance, p, ReadBoolean());
					break;
				case TValueType.vaNil:
					ReadValue();
					Set(Instance, p, null);
					break;
				default:
					throw new EReadError($"Invalid property value for {p.Name}");
			}
		}

		static void Set(object Instance, PropertyInfo p, object Value) => Unwrap(() => { p.SetValue(Instance, Value); return null; });
	}
	public delegate void TReaderProc(TReader Reader);

	// An object list whose virtual Notify hears every insertion and deletion (lnAdded/lnDeleted, nil items excluded as in VCL).
	public partial class TList
	{
		readonly List<object> FList = new List<object>();
		public TList() { }
		public int Count
		{
			get => FList.Count;
			set
			{
				while (FList.Count > value)
					Delete(FList.Count - 1);
				while (FList.Count < value)
					FList.Add(null);
			}
		}
		public object get_Items(int Index) => FList[Index];
		[System.Runtime.CompilerServices.IndexerName("Item")] public object this[int Index] { get => FList[Index]; set => FList[Index] = value; }
		public int Add(object Item)
		{
			FList.Add(Item);
			if (Item != null)
				Notify(Item, TListNotification.lnAdded);
			return FList.Count - 1;
		}
		public void Insert(int Index, object Item)
		{
			FList.Insert(Index, Item);
			if (Item != null)
				Notify(Item, TListNotification.lnAdded);
		}
		public void Delete(int Index)
		{
			object item = FList[Index];
			FList.RemoveAt(Index);
			if (item != null)
				Notify(item, TListNotification.lnDeleted);
		}
		public int Remove(object Item)
		{
			int i = FList.IndexOf(Item);
			if (i >= 0)
				Delete(i);
			return i;
		}
		// Deletes from the end, so Notify sees each item.
		public virtual void Clear()
		{
			while (FList.Count > 0)
				Delete(FList.Count - 1);
		}
		protected internal virtual void Notify(object Instance, TListNotification Action) { }
	}
	public enum TListNotification : int { lnAdded, lnExtracted, lnDeleted }

	// VCL streams: a TStream wraps a System.IO.Stream (FStream).
	public partial class TStream : System.MarshalByRefObject
	{
		internal Stream FStream;
		public TStream() { }
		public long Size { get => FStream.Length; set => FStream.SetLength(value); }
		public long Position { get => FStream.Position; set => FStream.Position = value; }
		public int Read(byte[] Buffer, int Count) => FStream.Read(Buffer, 0, Count);
		public void Write(byte[] Buffer, int Count) => FStream.Write(Buffer, 0, Count);
		public virtual void Destroy()
		{
			FStream?.Dispose();
			FStream = null;
		}
		// Writes Instance (its properties and DefineProperties data) at the current position.
		public void WriteComponent(Component Instance) => new TWriter(this).WriteRootComponent(Instance);
		// Reads into Instance (or a new instance of the stored class when nil) from the current position.
		public Component ReadComponent(Component Instance) => new TReader(this).ReadRootComponent(Instance);
	}
	public partial class TMemoryStream : TStream
	{
		public TMemoryStream() { FStream = new MemoryStream(); }
		public void Clear()
		{
			FStream.SetLength(0);
			FStream.Position = 0;
		}
		public byte[] ToArray() => ((MemoryStream)FStream).ToArray();
	}
	public partial class TFileStream : TStream
	{
		// Mode fmCreate (65535) creates/truncates; otherwise the low bits pick read (0), write (1) or read/write (2).
		public TFileStream(string FileName, ushort Mode)
		{
			if (Mode == 65535)
				FStream = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
			else
				FStream = new FileStream(FileName, FileMode.Open, (Mode & 3) == 0 ? FileAccess.Read : (Mode & 3) == 1 ? FileAccess.Write : FileAccess.ReadWrite, FileShare.ReadWrite);
		}
	}

	public delegate void TNotifyEvent(object Sender);
	public enum TOperation : int { opInsert, opRemove }

	// TPersistent's methods for classes that are plain MarshalByRefObjects (VCL.NET's TPersistent).
	public static partial class TPersistentHelper
	{
		// Assign asks the source to copy itself into Self; nothing knows how by default.
		public static void Assign(MarshalByRefObject Self, MarshalByRefObject Source)
		{
			if (Source is __n55dcf512b8b3d981086a5e3e p)
				p.AssignTo(Self);
			else
				AssignError(Self, Source);
		}
		public static void AssignTo(MarshalByRefObject Self, MarshalByRefObject Dest) => AssignError(Dest, Self);
		static void AssignError(object Dest, object Source) =>
			throw new EConvertError($"Cannot assign a {(Source == null ? "nil" : Source.GetType().Name)} to a {Dest?.GetType().Name}");
		public static void Create(MarshalByRefObject Self) { }
		public static void DefineProperties(MarshalByRefObject Self, TFiler Filer) { }
		public static string GetNamePath(MarshalByRefObject Self) => Self.GetType().Name;
		public static MarshalByRefObject GetOwner(MarshalByRefObject Self) =>
			Self is TCollectionItem i ? i.Collection : Self is __n55dcf512b8b3d981086a5e3e p ? p.GetOwner() : null;
		public static IDesignerNotify GetRootDesigner(MarshalByRefObject Self) => null;
	}

	public partial struct TPoint
	{
		public int X;
		public int Y;
		public TPoint(int X, int Y) { this.X = X; this.Y = Y; }
	}
	public partial struct TRect
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
		public TRect(int Left, int Top, int Right, int Bottom) { this.Left = Left; this.Top = Top; this.Right = Right; this.Bottom = Bottom; }
		public TPoint BottomRight { get => new TPoint(Right, Bottom); set { Right = value.X; Bottom = value.Y; } }
		public override string ToString() => $"({Left},{Top},{Right},{Bottom})";
	}
	// A point packed in 16-bit coordinates (Win32 POINTS).
	public partial struct TSmallPoint
	{
		public short x;
		public short y;
	}

	// A list of strings (TStrings is abstract in VCL; here it holds the strings itself and TStringList adds nothing).
	public partial class TStrings : System.MarshalByRefObject
	{
		internal readonly List<string> FStrings = new List<string>();
		public TStrings() { }
		public int Count => FStrings.Count;
		[System.Runtime.CompilerServices.IndexerName("Item")] public string this[int Index] { get => FStrings[Index]; set => FStrings[Index] = value; }
		public int Add(string S) { FStrings.Add(S); return FStrings.Count - 1; }
		public virtual void Clear() => FStrings.Clear();
		public virtual void Assign(MarshalByRefObject Source)
		{
			if (Source is TStrings s)
			{
				if (s == this)
					return;
				FStrings.Clear();
				FStrings.AddRange(s.FStrings);
			}
			else
				TPersistentHelper.Assign(this, Source);
		}
	}
	public partial class TStringList : TStrings
	{
		public TStringList() { }
	}

	// Locale facts the grid branches on; tests may change them through SysUtils.SysLocale.
	public partial class TSysLocale
	{
		public TSysLocale() { }
		public bool FarEast;
		public int PriLangID;
	}
	public enum TValueType : int { vaNull, vaList, vaInt8, vaInt16, vaInt32, vaExtended, vaString, vaIdent, vaFalse, vaTrue, vaBinary, vaSet, vaLString, vaNil, vaCollection }

	// Raised by SysUtils.Assert.
	public class EAssertionFailed : Exception
	{
		public EAssertionFailed(string Msg) : base(Msg) { }
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Classes
	{
		// Two collections are equal when they have the same class, count and streamed items.
		public static bool CollectionsEqual(TCollection C1, TCollection C2, Component Owner1, Component Owner2)
		{
			if (C1 == C2)
				return true;
			if (C1 == null || C2 == null || C1.GetType() != C2.GetType() || C1.Count != C2.Count)
				return false;
			return Streamed(C1, Owner1).SequenceEqual(Streamed(C2, Owner2));
		}
		static byte[] Streamed(TCollection C, Component Owner)
		{
			var s = new TMemoryStream();
			new TWriter(s) { FRoot = Owner }.WriteCollection(C);
			return s.ToArray();
		}

		// What the IDE's component palette got, in registration order.
		public static readonly List<(string Page, ClassRef Class)> RegisteredComponents = new List<(string Page, ClassRef Class)>();
		public static void RegisterComponents(string Page, ClassRef[] ComponentClasses)
		{
			foreach (ClassRef c in ComponentClasses)
				RegisteredComponents.Add((Page, c));
		}
	}
	public static partial class Consts
	{
		public static string SFixedColTooBig => "Fixed column count must be less than column count";
		public static string SIndexOutOfRange => "Grid index out of range";
	}
	public static partial class Math
	{
		public static int Max(int A, int B) => A > B ? A : B;
	}
	public static partial class SysUtils
	{
		public static void Assert(string Message, string FileName, int LineNumber) =>
			throw new EAssertionFailed($"{Message} ({FileName}, line {LineNumber})");
		public static bool FileExists(string FileName) => File.Exists(FileName);
		// The reference is cleared before the object is freed, as in Delphi.
		public static void FreeAndNil(ref object Obj)
		{
			object o = Obj;
			Obj = null;
			o.Free();
		}
		public static TSysLocale SysLocale { get; set; } = new TSysLocale { FarEast = false, PriLangID = 9 };	// LANG_ENGLISH
		// Delphi's Trim drops control characters and spaces (<= ' ') at both ends.
		public static string Trim(string S) => (S ?? "").Trim(Enumerable.Range(0, 33).Select(i => (char)i).ToArray());
		// Delphi's UpperCase changes only 'a'..'z'.
		public static string UpperCase(string S) => new string((S ?? "").Select(ch => ch >= 'a' && ch <= 'z' ? (char)(ch - 32) : ch).ToArray());
	}
	public static partial class Types
	{
		public static TRect EmptyRect => default;
		public static bool OffsetRect(ref TRect Rect, int DX, int DY)
		{
			Rect.Left += DX; Rect.Right += DX;
			Rect.Top += DY; Rect.Bottom += DY;
			return true;
		}
		public static TPoint Point(int X, int Y) => new TPoint(X, Y);
		// Right and bottom edges are outside, as Win32's PtInRect.
		public static bool PtInRect(TRect Rect, TPoint P) => P.X >= Rect.Left && P.X < Rect.Right && P.Y >= Rect.Top && P.Y < Rect.Bottom;
		public static TRect Rect(int Left, int Top, int Right, int Bottom) => new TRect(Left, Top, Right, Bottom);
	}
	public static partial class Variants
	{
		public static bool VarIsNull(object V) => V == null || V is DBNull;
		public static string VarToStr(object V) => VarIsNull(V) ? "" : Convert.ToString(V);
	}
}
