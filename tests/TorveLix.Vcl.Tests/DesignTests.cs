/*
 * Checks the grid's design-time part in the same way the IDE uses it. RegisterAll runs the three
 * Register routines, and then each test gets component and property editors through DesignIntf and
 * DesignEditors. Every test calls RegisterAll before any lookup, because the lookups only find
 * what was registered. Properties gathers a component's property editors by name, and Values reads
 * the value list an editor offers. The columns editor tests click its buttons and list the way a
 * user would, then check the grid, the captions and what the designer has selected.
 */
using System.Collections.Generic;
using System.Linq;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
using TorveLix.Vcl.Design;
using TorveLix.Vcl.Design.Units;
using TorveLix.Vcl.Units;
using Xunit;

namespace TorveLix.Vcl.Tests
{
	// The design-time part as the IDE runs it: Register, then the editors it registered.
	public class DesignTests
	{
		static void RegisterAll()
		{
			JDBGrid.Register();
			JDBGridReg.Register();
			JDBColnEd.Register();
		}

		// The property editors the IDE hands out for a component, by property name.
		static Dictionary<string, IProperty> Properties(System.MarshalByRefObject Component, IDesigner Designer)
		{
			var result = new Dictionary<string, IProperty>();
			IDesignerSelections selection = new TDesignerSelections();
			selection.Add(Component);
			// If two editors share a name, the later one replaces the earlier one in the
			// dictionary.
			DesignEditors.GetComponentProperties(selection, (TTypeKinds)262143, Designer, p => result[p.GetName()] = p, null);
			return result;
		}

		static string[] Values(IProperty Prop)
		{
			TStringList list = new TStringList();
			((TPropertyEditor)Prop).GetValueList(list);
			return Enumerable.Range(0, list.Count).Select(i => list[i]).ToArray();
		}

		static string[] Captions(TJDBGridColumnsEditor Editor) =>
			Enumerable.Range(0, Editor.lstCols.Items.Count).Select(i => Editor.lstCols.Items[i].Caption).ToArray();

		[Fact]
		public void RegisterGivesTheGridItsComponentAndColumnsEditors()
		{
			RegisterAll();
			Assert.Contains(Classes.RegisteredComponents, r => r.Page == "Data Controls" && r.Class.InstanceType == typeof(TJDBGrid));
			Host h = new Host(Host.Products());
			TDesigner designer = new TDesigner();
			TComponentEditor editor = DesignIntf.GetComponentEditor(h.Grid, designer);
			Assert.IsType<TJDBGridCompEditor>(editor);
			Assert.Same(h.Grid, editor.GetComponent());
			Assert.IsType<TJDBGridColumnsProperty>(Properties(h.Grid, designer)["Columns"]);
			// The Columns property must be listed under the localized database category.
			Assert.Contains("データベース", DesignIntf.GetPropertyCategories(typeof(TJDBGrid), "Columns"));
		}

		[Fact]
		public void VerbsShowTheVersionAndOpenTheColumnsEditor()
		{
			RegisterAll();
			Host h = new Host(Host.Products());
			TDesigner designer = new TDesigner();
			TComponentEditor editor = DesignIntf.GetComponentEditor(h.Grid, designer);
			Assert.Equal(2, editor.GetVerbCount());
			Assert.Equal("バージョン情報(&A)", editor.GetVerb(0));
			Assert.Equal("カラム設定(&C)...", editor.GetVerb(1));
			editor.ExecuteVerb(0);
			// Only the start of the message is compared.
			Assert.StartsWith("JDBGrid Ver.3.2.12", Forms.Application.LastMessage);
			editor.ExecuteVerb(1);
			TJDBGridColumnsEditor form = JDBColnEd.JDBGridColumnsEditor;
			Assert.Same(h.Grid, form.FComponent);
			Assert.Same(designer, form.TheDesigner);
			Assert.Equal("Columns", form.Caption);
			Assert.True(form.Visible);
		}

		[Fact]
		public void ColumnsEditorAddsRemovesMovesAndRestores()
		{
			RegisterAll();
			Host h = new Host(Host.Products());
			foreach (string name in new[] { "ID", "NAME", "PRICE" })
				h.Grid.Columns.Add().FieldName = name;
			// The trace below shows RowsPerRecord staying at 3 when 4 columns drop to 3, then
			// dropping to 2 along with the column count.
			h.Grid.RowsPerRecord = 3;
			h.Grid.Columns[0].Title.Caption = "Code";
			TDesigner designer = new TDesigner();
			DesignIntf.GetComponentEditor(h.Grid, designer).ExecuteVerb(1);
			TJDBGridColumnsEditor ed = JDBColnEd.JDBGridColumnsEditor;
			Assert.Equal(new[] { "0 - ID", "1 - NAME", "2 - PRICE" }, Captions(ed));
			// Opening the editor selects the whole Columns collection in the designer.
			Assert.Same(h.Grid.Columns, designer.Selection);

			// The user's clicks: the buttons and menu items run their handlers or actions.
			ed.tbAddCol.Click();
			Assert.Equal(4, h.Grid.Columns.Count);
			Assert.Equal(3, ed.lstCols.ItemIndex);
			// The new column at index 3 is selected, so the first remove deletes it and the second
			// deletes PRICE.
			ed.lstCols.Click();
			ed.tbRemoveCol.Click();
			Assert.Equal(3, h.Grid.RowsPerRecord);
			ed.tbRemoveCol.Click();
			Assert.Equal(2, h.Grid.RowsPerRecord);
			Assert.Equal(new[] { "0 - ID", "1 - NAME" }, Captions(ed));
			Assert.Same(h.Grid.Columns[1], designer.Selection);

			// The selection moves along with the column: NAME goes from index 1 to 0 and comes
			// back on move down.
			ed.tbMoveUp.Click();
			Assert.Equal(new[] { "0 - NAME", "1 - ID" }, Captions(ed));
			Assert.Equal(0, ed.lstCols.ItemIndex);
			ed.tbMoveDown.Click();
			Assert.Equal(new[] { "0 - ID", "1 - NAME" }, Captions(ed));
			Assert.Same(h.Grid.Columns[1], designer.Selection);

			ed.lstCols.ItemIndex = 0;
			ed.lstCols.Click();
			Assert.Same(h.Grid.Columns[0], designer.Selection);
			// Restoring defaults brings the caption back from "Code" to the field name.
			ed.Restoredefaults1.Click();
			Assert.Equal("ID", h.Grid.Columns[0].Title.Caption);
			// Six changes: one add, two removes, two moves and one restore.
			Assert.Equal(6, designer.ModifiedCount);
		}

		[Fact]
		public void FieldNameAndListFieldListTheirDatasetsFields()
		{
			RegisterAll();
			Host h = new Host(Host.Products());
			TDataSet lookup = new TDataSet(null);
			lookup.AddField("CODE", TFieldType.ftInteger);
			lookup.AddField("LABEL", TFieldType.ftString, 10);
			lookup.Open();
			TJColumn column = h.Grid.Columns.Add();
			// The lookup source is what gives ListField its values, CODE and LABEL.
			column.ListSource = new TDataSource(h.Form) { DataSet = lookup };
			var props = Properties(column, new TDesigner());
			Assert.Equal(new[] { "ID", "NAME", "PRICE", "ACTIVE" }, Values(props["FieldName"]));
			Assert.Equal(new[] { "ID", "NAME", "PRICE", "ACTIVE" }, Values(props["KeyField"]));
			Assert.Equal(new[] { "CODE", "LABEL" }, Values(props["ListField"]));

			// A grid with no data source gives empty lists for both properties.
			TJDBGrid bare = new TJDBGrid(h.Form);
			props = Properties(bare.Columns.Add(), new TDesigner());
			Assert.Empty(Values(props["FieldName"]));
			Assert.Empty(Values(props["ListField"]));
		}
	}
}
