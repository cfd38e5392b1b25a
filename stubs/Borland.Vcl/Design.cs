using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;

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
	}
	public partial interface IProperty
	{
		void Edit();
		string GetName();
	}
	public partial class TBaseComponentEditor
	{
		public TBaseComponentEditor() { }
	}
	public partial class TBasePropertyEditor
	{
		public TBasePropertyEditor() { }
	}
	public partial class TClassProperty : TPropertyEditor
	{
		public TClassProperty() { }
		public TClassProperty(IDesigner ADesigner, int APropCount) { }
	}
	public partial class TComponentEditor : TBaseComponentEditor
	{
		public TComponentEditor() { }
		public TComponentEditor(Component AComponent, IDesigner ADesigner) { }
		public IDesigner Designer { get; set; }
		public virtual void Edit() { throw new NotImplementedException(); }
		public virtual void ExecuteVerb(int Index) { throw new NotImplementedException(); }
		public Component GetComponent() { throw new NotImplementedException(); }
		public virtual string GetVerb(int Index) { throw new NotImplementedException(); }
		public virtual int GetVerbCount() { throw new NotImplementedException(); }
	}
	public partial class TDBStringProperty : TStringProperty
	{
		public TDBStringProperty() { }
		public TDBStringProperty(IDesigner ADesigner, int APropCount) { }
	}
	public partial class TDesignerSelections : IDesignerSelections
	{
		public TDesignerSelections() { }
	}
	public delegate void TGetPropProc(IProperty Prop);
	public partial class TMaskProperty : TStringProperty
	{
		public TMaskProperty() { }
		public partial class __nd61b2cc429f35048cdd39bb4 : ClassRef
		{
			public __nd61b2cc429f35048cdd39bb4() { }
			public static TMaskProperty.__nd61b2cc429f35048cdd39bb4 __nb235c1e93c71e7796b98d39c { get; set; }
		}
	}
	public enum TPropertyAttribute : int { paValueList, paSubProperties, paDialog, paMultiSelect, paAutoUpdate, paSortList, paReadOnly, paRevertable, paFullWidthName }
	[Flags] public enum TPropertyAttributes : uint {  }
	public partial class TPropertyEditor : TBasePropertyEditor
	{
		public TPropertyEditor() { }
		public IDesigner Designer { get; set; }
		public virtual void Edit() { throw new NotImplementedException(); }
		public virtual TPropertyAttributes GetAttributes() { throw new NotImplementedException(); }
		public MarshalByRefObject GetComponent(int Index) { throw new NotImplementedException(); }
		public virtual string GetName() { throw new NotImplementedException(); }
		public virtual void GetValueList(TStrings List) { throw new NotImplementedException(); }
	}
	public delegate bool TPropertyEditorFilterFunc(IProperty ATestEditor);
	public partial class TStringProperty : TPropertyEditor
	{
		public TStringProperty() { }
	}
}

namespace Borland.Vcl.Design.Units
{
	public static partial class DesignEditors
	{
		public static void GetComponentProperties(IDesignerSelections Components, TTypeKinds Filter, IDesigner Designer, TGetPropProc Proc, TPropertyEditorFilterFunc EditorFilterFunc) { throw new NotImplementedException(); }
	}
	public static partial class DesignIntf
	{
		public static void RegisterComponentEditor(ClassRef ComponentClass, ClassRef ComponentEditor) { throw new NotImplementedException(); }
		public static void RegisterPropertyEditor(Type PropertyType, ClassRef ComponentClass, string PropertyName, ClassRef EditorClass) { throw new NotImplementedException(); }
		public static void RegisterPropertyInCategory(string CategoryName, ClassRef ComponentClass, string PropertyName) { throw new NotImplementedException(); }
	}
}

