// Stand-in for the Delphi IDE as design-time host (DesignIntf/DesignEditors): registrations kept in lists, editors created from them, a recording designer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;

namespace Borland.Vcl.Design
{
	public partial interface IDesigner : IDesigner60
	{
	}
	public partial interface IDesigner60
	{
		void Modified();
		void SelectComponent(MarshalByRefObject Instance);
	}
	public partial interface IDesignerSelections
	{
		int Add(MarshalByRefObject Item);
		int Count { get; }
		MarshalByRefObject Get(int Index);
	}
	public partial interface IProperty
	{
		void Edit();
		string GetName();
	}

	// The designer of the form being edited: remembers the selection and counts modifications.
	public class TDesigner : IDesigner
	{
		internal MarshalByRefObject FSelection;
		internal int FModifiedCount;
		public MarshalByRefObject Selection => FSelection;
		public int ModifiedCount => FModifiedCount;
		/// <summary>
		/// Only counts calls and changes nothing else, unlike the IDE's designer, which marks the
		/// form as changed so that the Object Inspector and the editors refresh.
		/// </summary>
		public void Modified() { FModifiedCount++; }
		public void SelectComponent(MarshalByRefObject Instance) { FSelection = Instance; }
	}

	public partial class TDesignerSelections : IDesignerSelections
	{
		internal readonly List<MarshalByRefObject> FItems = new List<MarshalByRefObject>();
		public TDesignerSelections() { }
		public int Count => FItems.Count;
		public MarshalByRefObject Get(int Index) => FItems[Index];
	}

	public partial class TBaseComponentEditor
	{
		public TBaseComponentEditor() { }
	}
	public partial class TBasePropertyEditor
	{
		public TBasePropertyEditor() { }
	}

	public partial class TComponentEditor : TBaseComponentEditor
	{
		internal Component FComponent;
		internal IDesigner FDesigner;
		public TComponentEditor(Component AComponent, IDesigner ADesigner) { FComponent = AComponent; FDesigner = ADesigner; }
		public IDesigner Designer => FDesigner;
		public Component GetComponent() => FComponent;
		// As Delphi: a double click runs the first verb.
		public virtual void Edit() { if (GetVerbCount() > 0) ExecuteVerb(0); }
		public virtual void ExecuteVerb(int Index) { }
		public virtual string GetVerb(int Index) => "";
		public virtual int GetVerbCount() => 0;
	}

	public enum TPropertyAttribute : int { paValueList, paSubProperties, paDialog, paMultiSelect, paAutoUpdate, paSortList, paReadOnly, paRevertable, paFullWidthName }
	// Bit (1 << TPropertyAttribute) per attribute, as src builds them.
	[Flags] public enum TPropertyAttributes : uint {  }

	// Edits one property (FProp) of the selected component(s) (FComponents).
	public partial class TPropertyEditor : TBasePropertyEditor, IProperty
	{
		internal IDesigner FDesigner;
		internal MarshalByRefObject[] FComponents;
		internal PropertyInfo FProp;
		public TPropertyEditor(IDesigner ADesigner, int APropCount) { FDesigner = ADesigner; FComponents = new MarshalByRefObject[APropCount]; }
		public IDesigner Designer => FDesigner;
		public MarshalByRefObject GetComponent(int Index) => FComponents[Index];
		public virtual string GetName() => FProp?.Name ?? "";
		public virtual void Edit() { }
		public virtual TPropertyAttributes GetAttributes() => Attrs(TPropertyAttribute.paRevertable);
		public virtual void GetValueList(TStrings List) { }
		internal static TPropertyAttributes Attrs(params TPropertyAttribute[] A)
		{
			uint r = 0;
			foreach (var a in A) r |= 1u << (int)a;
			return (TPropertyAttributes)r;
		}
	}
	public partial class TStringProperty : TPropertyEditor
	{
		public TStringProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		public override TPropertyAttributes GetAttributes() => Attrs(TPropertyAttribute.paMultiSelect, TPropertyAttribute.paRevertable);
	}
	public partial class TDBStringProperty : TStringProperty
	{
		public TDBStringProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		public override TPropertyAttributes GetAttributes() => Attrs(TPropertyAttribute.paValueList, TPropertyAttribute.paSortList, TPropertyAttribute.paMultiSelect);
	}
	public partial class TClassProperty : TPropertyEditor
	{
		public TClassProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		public override TPropertyAttributes GetAttributes() => Attrs(TPropertyAttribute.paMultiSelect, TPropertyAttribute.paSubProperties, TPropertyAttribute.paReadOnly);
	}
	public partial class TMaskProperty : TStringProperty
	{
		public TMaskProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		public partial class __nd61b2cc429f35048cdd39bb4 : ClassRef
		{
			public __nd61b2cc429f35048cdd39bb4() { FInstanceTypeHandle = typeof(TMaskProperty).TypeHandle; }
			public static readonly TMaskProperty.__nd61b2cc429f35048cdd39bb4 __nb235c1e93c71e7796b98d39c = new TMaskProperty.__nd61b2cc429f35048cdd39bb4();
		}
	}

	public delegate void TGetPropProc(IProperty Prop);
	public delegate bool TPropertyEditorFilterFunc(IProperty ATestEditor);
}

namespace Borland.Vcl.Design.Units
{
	public static partial class DesignEditors
	{
		// Hands proc one editor per public property of the first selected component that has a
		// registered editor, pointed at every selected component.
		public static void GetComponentProperties(IDesignerSelections Components, TTypeKinds Filter, IDesigner Designer, TGetPropProc Proc, TPropertyEditorFilterFunc EditorFilterFunc)
		{
			// The Filter argument is not used here, unlike Delphi, which passes on only properties
			// whose type kind is in Filter. Properties are also taken from the first selected
			// component alone rather than limited to those all selected components share.
			if (Components.Count == 0) return;
			var comps = new MarshalByRefObject[Components.Count];
			for (int i = 0; i < comps.Length; i++) comps[i] = Components.Get(i);
			var seen = new HashSet<string>();
			// Most derived first, so a `new` property hides its base one.
			foreach (var p in comps[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetIndexParameters().Length > 0 || !seen.Add(p.Name)) continue;
				ClassRef editorClass = DesignIntf.FindPropertyEditor(p.PropertyType, comps[0].GetType(), p.Name);
				if (editorClass == null) continue;
				var editor = (TPropertyEditor)editorClass.CreateInstance(Designer, comps.Length);
				comps.CopyTo(editor.FComponents, 0);
				editor.FProp = p;
				if (EditorFilterFunc == null || EditorFilterFunc(editor))
					Proc(editor);
			}
		}
	}

	public static partial class DesignIntf
	{
		public class PropertyEditorReg { public Type PropertyType; public ClassRef ComponentClass; public string PropertyName; public ClassRef EditorClass; }
		public class CategoryReg { public string CategoryName; public ClassRef ComponentClass; public string PropertyName; }

		public static readonly List<PropertyEditorReg> PropertyEditors = new List<PropertyEditorReg>();
		public static readonly List<(ClassRef ComponentClass, ClassRef EditorClass)> ComponentEditors = new List<(ClassRef, ClassRef)>();
		public static readonly List<CategoryReg> Categories = new List<CategoryReg>();

		public static void RegisterComponentEditor(ClassRef ComponentClass, ClassRef ComponentEditor)
		{
			ComponentEditors.Add((ComponentClass, ComponentEditor));
		}
		public static void RegisterPropertyEditor(Type PropertyType, ClassRef ComponentClass, string PropertyName, ClassRef EditorClass)
		{
			PropertyEditors.Add(new PropertyEditorReg { PropertyType = PropertyType, ComponentClass = ComponentClass, PropertyName = PropertyName ?? "", EditorClass = EditorClass });
		}
		public static void RegisterPropertyInCategory(string CategoryName, ClassRef ComponentClass, string PropertyName)
		{
			Categories.Add(new CategoryReg { CategoryName = CategoryName, ComponentClass = ComponentClass, PropertyName = PropertyName });
		}

		// The editor class for a property: matching property type (or a base of it) and component
		// class (or a base); a registration naming the property beats an unnamed one, then the
		// nearer component class, then the later registration.
		public static ClassRef FindPropertyEditor(Type PropertyType, Type ComponentType, string PropertyName)
		{
			PropertyEditorReg best = null;
			int bestScore = -1;
			foreach (var r in PropertyEditors)
			{
				if (!r.PropertyType.IsAssignableFrom(PropertyType)) continue;
				if (r.ComponentClass != null && !r.ComponentClass.InstanceType.IsAssignableFrom(ComponentType)) continue;
				if (r.PropertyName != "" && !string.Equals(r.PropertyName, PropertyName, StringComparison.OrdinalIgnoreCase)) continue;
				int score = (r.PropertyName != "" ? 1000 : 0) + Depth(r.ComponentClass);
				if (score >= bestScore) { best = r; bestScore = score; }
			}
			return best?.EditorClass;
		}

		// The component editor registered for the component's class or its nearest base,
		// created with the editor's (Component, IDesigner) constructor.
		public static TComponentEditor GetComponentEditor(Component AComponent, IDesigner ADesigner)
		{
			for (Type t = AComponent.GetType(); t != null; t = t.BaseType)
			{
				int i = ComponentEditors.FindLastIndex(r => r.ComponentClass.InstanceType == t);
				if (i >= 0)
					return (TComponentEditor)ComponentEditors[i].EditorClass.CreateInstance(AComponent, ADesigner);
			}
			return null;
		}

		// The categories a property of a component class is listed under.
		public static List<string> GetPropertyCategories(Type ComponentType, string PropertyName)
		{
			var result = new List<string>();
			foreach (var r in Categories)
				if (r.ComponentClass.InstanceType.IsAssignableFrom(ComponentType) && string.Equals(r.PropertyName, PropertyName, StringComparison.OrdinalIgnoreCase)
					&& !result.Contains(r.CategoryName))
					result.Add(r.CategoryName);
			return result;
		}

		static int Depth(ClassRef C)
		{
			int d = 0;
			if (C != null)
				for (Type t = C.InstanceType; t != null; t = t.BaseType) d++;
			return d;
		}
	}
}
