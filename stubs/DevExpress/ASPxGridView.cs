// Stand-in for DevExpress's ASPxGridView: a plain HTML table over the view of its DataSourceID,
// with the edit row, validation, header filter and events that STK_M01 uses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView
{
    public enum GridViewRowType { Data }

    public class GridViewColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TableRow))]
        public ITemplate DataItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TableRow))]
        public ITemplate EditItemTemplate { get; set; }
    }

    public class GridViewColumnCollection : List<GridViewColumn>
    {
        public GridViewColumn this[string fieldName] => Find(c => c.FieldName == fieldName);
    }

    public class FilterValue
    {
        public string DisplayText, Value, Query;
    }

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        public GridViewRowType RowType;
        public TableRow Row;
    }

    public class ASPxGridViewTableDataCellEventArgs : EventArgs
    {
        public GridViewDataColumn DataColumn;
        public object CellValue;
        public int VisibleIndex;
    }

    public class ASPxGridViewEditorEventArgs : EventArgs
    {
        public GridViewDataColumn Column;
        public ASPxTextBox Editor;
    }

    public class ASPxGridViewHeaderFilterEventArgs : EventArgs
    {
        public GridViewDataColumn Column;
        public List<FilterValue> Values = new List<FilterValue>();

        public void AddShowAll()
        {
            AddValue("(All)", "", "");
        }

        public void AddValue(string displayText, string value, string query)
        {
            Values.Add(new FilterValue { DisplayText = displayText, Value = value, Query = query });
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : WebControl, INamingContainer, IPostBackEventHandler
    {
        private class GridRow : TableRow, INamingContainer { }

        private DataView data;
        private ASPxDataValidationEventArgs failed;
        private int filterColumn = -1;
        private bool fresh;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
        public string DataSourceID { get; set; }
        public string KeyFieldName { get; set; }

        public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
        public event EventHandler<ASPxGridViewTableDataCellEventArgs> HtmlDataCellPrepared;
        public event EventHandler<ASPxDataInitNewRowEventArgs> InitNewRow;
        public event EventHandler<ASPxGridViewEditorEventArgs> CellEditorInitialize;
        public event EventHandler<ASPxDataValidationEventArgs> RowValidating;
        public event EventHandler<ASPxGridViewHeaderFilterEventArgs> HeaderFilterFillItems;

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        public int FocusedRowIndex
        {
            get { return (int)(ViewState["Focused"] ?? 0); }
            set { ViewState["Focused"] = value; }
        }

        public bool IsNewRowEditing => (bool)(ViewState["New"] ?? false);

        private int EditingIndex => (int)(ViewState["Edit"] ?? -1);

        private DataSourceView View => ((IDataSource)NamingContainer.FindControl(DataSourceID)).GetView("");

        private DataView Data
        {
            get
            {
                if (data == null)
                {
                    View.Select(DataSourceSelectArguments.Empty, d => data = (DataView)d);
                    data.RowFilter = (string)ViewState["Filter"];
                }
                return data;
            }
        }

        // the edit row's editors post under GridID$ER<visible index + 1>$FIELD (ER0: the new row)
        private string EditRowID => "ER" + (EditingIndex + 1);

        /// <summary>
        /// Only the first field name is read; DevExpress returns an object array of all the values
        /// when several names are given.
        /// </summary>
        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            return visibleIndex >= 0 && visibleIndex < Data.Count ? Data[visibleIndex][fieldNames[0]] : null;
        }

        public Control FindRowCellTemplateControl(int visibleIndex, GridViewDataColumn column, string id)
        {
            return ((TableRow)FindControl("R" + visibleIndex)).Cells[Columns.IndexOf(column)].FindControl(id);
        }

        public Control FindEditRowCellTemplateControl(GridViewDataColumn column, string id)
        {
            return ((TableRow)FindControl(EditRowID)).Cells[Columns.IndexOf(column)].FindControl(id);
        }

        private void SetEditing(bool isNew, int index)
        {
            ViewState["New"] = isNew;
            ViewState["Edit"] = index;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            string[] arg = eventArgument.Split(':');
            fresh = arg[0] == "N" || arg[0] == "E";
            switch (arg[0])
            {
                case "N": SetEditing(true, -1); break;
                case "E": SetEditing(false, FocusedRowIndex = int.Parse(arg[1])); break;
                case "C": SetEditing(false, -1); break;
                case "U": Update(); break;
                case "F": filterColumn = int.Parse(arg[1]); break;
                case "V":
                    ViewState["Filter"] = FillItems(int.Parse(arg[1])).Values[int.Parse(arg[2])].Query;
                    data = null;
                    break;
            }
        }

        private void Update()
        {
            var e = new ASPxDataValidationEventArgs { NewValues = new OrderedDictionary() };
            foreach (GridViewDataColumn column in Columns)
            {
                if (column.EditItemTemplate != null) continue;
                string value = Page.Request.Form[UniqueID + IdSeparator + EditRowID + IdSeparator + column.FieldName];
                e.NewValues[column.FieldName] = string.IsNullOrEmpty(value) ? null : value;
            }
            RowValidating?.Invoke(this, e);
            if (e.Errors.Count > 0 || !string.IsNullOrEmpty(e.RowError))
            {
                failed = e;
                return;
            }
            if (IsNewRowEditing)
            {
                View.Insert(e.NewValues, (n, ex) => false);
            }
            else
            {
                var keys = new OrderedDictionary { { KeyFieldName, Data[EditingIndex][KeyFieldName] } };
                e.NewValues.Remove(KeyFieldName);
                View.Update(keys, e.NewValues, null, (n, ex) => false);
            }
            SetEditing(false, -1);
            data = null;
        }

        private ASPxGridViewHeaderFilterEventArgs FillItems(int columnIndex)
        {
            var e = new ASPxGridViewHeaderFilterEventArgs { Column = (GridViewDataColumn)Columns[columnIndex] };
            string field = "[" + e.Column.FieldName + "]";
            e.AddShowAll();
            e.AddValue("(Blanks)", "", field + " IS NULL");
            e.AddValue("(Non blanks)", "", field + " IS NOT NULL");
            foreach (DataRow row in new DataView(Data.Table, "", e.Column.FieldName, DataViewRowState.CurrentRows).ToTable(true, e.Column.FieldName).Rows)
            {
                string value = row[0].ToString();
                if (row[0] != DBNull.Value) e.AddValue(value, value, field + " = '" + value.Replace("'", "''") + "'");
            }
            HeaderFilterFillItems?.Invoke(this, e);
            return e;
        }

        private TableCell AddCell(TableRow row, params string[] html)
        {
            TableCell cell = row is TableHeaderRow ? new TableHeaderCell() : new TableCell();
            row.Cells.Add(cell);
            foreach (string text in html) cell.Controls.Add(new LiteralControl(text));
            return cell;
        }

        private string Link(string text, string argument)
        {
            return string.Format("<a href=\"{0}\">{1}</a> ", Page.ClientScript.GetPostBackClientHyperlink(this, argument), HttpUtility.HtmlEncode(text));
        }

        private string Error(string text)
        {
            return "<span style=\"color:red\">" + HttpUtility.HtmlEncode(text) + "</span>";
        }

        protected override void OnPreRender(EventArgs e)
        {
            Table table = new Table { EnableViewState = false, GridLines = GridLines.Both };
            Controls.Add(table);
            TableRow header = new TableHeaderRow();
            table.Rows.Add(header);
            for (int c = 0; c < Columns.Count; c++)
            {
                TableCell cell = AddCell(header, HttpUtility.HtmlEncode(Columns[c].Caption ?? Columns[c].FieldName), Link("▼", "F:" + c));
                if (c != filterColumn) continue;
                var items = FillItems(c).Values;
                for (int i = 0; i < items.Count; i++) cell.Controls.Add(new LiteralControl("<br />" + Link(items[i].DisplayText, "V:" + c + ":" + i)));
            }
            AddCell(header, Link("New", "N"));
            if (failed != null)
            {
                TableRow errorRow = new TableRow();
                table.Rows.Add(errorRow);
                AddCell(errorRow, Error(failed.RowError)).ColumnSpan = Columns.Count + 1;
            }
            if (IsNewRowEditing) CreateEditRow(table, null);
            for (int i = 0; i < Data.Count; i++)
            {
                if (i == EditingIndex)
                {
                    CreateEditRow(table, Data[i]);
                    continue;
                }
                TableRow row = new GridRow { ID = "R" + i };
                table.Rows.Add(row);
                foreach (GridViewDataColumn column in Columns)
                {
                    TableCell cell = AddCell(row);
                    object value = Data[i][column.FieldName];
                    if (column.DataItemTemplate != null) column.DataItemTemplate.InstantiateIn(cell);
                    else cell.Text = HttpUtility.HtmlEncode(value.ToString());
                    HtmlDataCellPrepared?.Invoke(this, new ASPxGridViewTableDataCellEventArgs { DataColumn = column, CellValue = value, VisibleIndex = i });
                }
                AddCell(row, Link("Edit", "E:" + i));
                // Raised only for display rows; DevExpress also raises HtmlRowCreated for header,
                // edit and other rows, and RowType tells them apart.
                HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs { RowType = GridViewRowType.Data, Row = row });
            }
            base.OnPreRender(e);
        }

        private void CreateEditRow(Table table, DataRowView record)
        {
            TableRow editRow = new GridRow { ID = EditRowID };
            table.Rows.Add(editRow);
            var editors = new Dictionary<GridViewDataColumn, ASPxTextBox>();
            foreach (GridViewDataColumn column in Columns)
            {
                TableCell cell = AddCell(editRow);
                if (column.EditItemTemplate != null)
                {
                    column.EditItemTemplate.InstantiateIn(cell);
                    continue;
                }
                // Each column without an edit template gets a plain text box here, whereas
                // DevExpress creates the editor that the column type names, such as a combo box or
                // date editor, and hands it to CellEditorInitialize as an ASPxEditBase.
                editors[column] = new ASPxTextBox { ID = column.FieldName };
                cell.Controls.Add(editors[column]);
                string error;
                if (failed != null && failed.Errors.TryGetValue(column, out error)) cell.Controls.Add(new LiteralControl(Error(error)));
            }
            AddCell(editRow, Link("Update", "U"), Link("Cancel", "C"));
            var init = new ASPxDataInitNewRowEventArgs();
            if (record == null) InitNewRow?.Invoke(this, init);
            foreach (var editor in editors)
            {
                string posted = fresh ? null : Page.Request.Form[editor.Value.UniqueID];
                editor.Value.Text = posted ?? Convert.ToString(record == null ? init.NewValues[editor.Key.FieldName] : record[editor.Key.FieldName]);
                CellEditorInitialize?.Invoke(this, new ASPxGridViewEditorEventArgs { Column = editor.Key, Editor = editor.Value });
            }
        }
    }
}
