/*
 * Table control for forms, built from metadata into a list of rows of cells. Row 0 holds the
 * column labels and is read-only, and rows 1 to RowCount hold the data. When metadata supplies
 * first-column values, column 0 is fixed: its cells get those values and are locked, and stored
 * data skips that column. Init must run before InitData, because InitData reads the rows and the
 * fixed-column flag that Init sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class TableFormControl : FormControlBase
    {

        private int rowCount = 0;
        private int columnCount = 0;
        private TableCellControl[,] cells;
        private List<TableRowControl> rows;
        private bool isFirstColumnFixed = false;
        private FormsInputType inputType;


        public FormsInputType InputType
        {
            get => inputType;
        }
        public override FormControlType ControlType => FormControlType.Table;

        /// <summary>
        /// Because Rows[0] is the header, data row r sits at Rows[r].
        /// </summary>
        public List<TableRowControl> Rows { get => rows; protected set => rows = value; }

        public TableFormControl(FormControlBase elem) : base(elem)
        {
            cells = new TableCellControl[1, 1];
            rows = new List<TableRowControl>();
        }

        public int RowCount
        {
            get => rowCount;
            protected set => rowCount = value;
        }

        public int ColumnCount
        {
            get => columnCount;
            protected set => columnCount = value;
        }

        /// <summary>
        /// This rebuilds the rows from scratch, so any values loaded earlier by InitData are
        /// discarded.
        /// </summary>
        public override void Init()
        {
            rowCount = 0;
            columnCount = 0;

            // A count that fails to parse stays 0, and a RowCount of 0 leaves only the header row.
            int.TryParse(metaData.RowCount, out rowCount);
            int.TryParse(metaData.ColumnCount, out columnCount);

            if (metaData.Columns.Length != columnCount)
            {
                int trueColCount = metaData.Columns.Length;
                // This counts the empty labels past columnCount. Example: labels A, B, C, empty,
                // empty with ColumnCount 3 give trueColCount 3, and the array is cut to A, B, C.
                for (int i = metaData.Columns.Length - 1; i >= columnCount; --i)
                {
                    if (string.IsNullOrEmpty(metaData.Columns[i]) && i >= columnCount)
                    {
                        --trueColCount;
                    }
                }


                if (metaData.Columns.Length != trueColCount)
                {
                    var columns = metaData.Columns;
                    Array.Resize(ref columns, trueColCount);
                    metaData.Columns = columns;
                }
            }

            // This local shadows the field, which changes only through IsFirstColumnFixed after
            // the rows are built.
            bool isFirstColumnFixed;
            rows = new List<TableRowControl>();
            isFirstColumnFixed = false;

            for (int i = 0; i < rowCount + 1; i++)
            {
                var columns = i == 0 ? metaData.Columns : new string[metaData.Columns.Length];
                isFirstColumnFixed = metaData.FirstColumnValues != null && metaData.FirstColumnValues.Length > 0;
                // The header row is disabled, and column 0 of a data row is editable only when
                // there are no fixed values. Data rows start with empty labels, as wide as the
                // header.
                rows.Add(InitRow(columns, i, i != 0, !isFirstColumnFixed, metaData.ColumnOptions));
            }

            if (isFirstColumnFixed)
            {
                InitFirstColumn(metaData.FirstColumnValues);
            }

            IsFirstColumnFixed = isFirstColumnFixed;
            inputType = FormsInputTypeProxy.GetInputType(metaData.InputTypeProxy);
        }

        private void InitFirstColumn(string[] firstColumnValues)
        {
            // Example: RowCount 4 with two values fills rows 1 and 2, and rows 3 and 4 keep an
            // empty, already disabled column 0. Values beyond RowCount are ignored.
            int count = Math.Min(rowCount, firstColumnValues.Length);
            for (int i = 1; i < count + 1; i++)
            {
                rows[i].Cells[0].Value = firstColumnValues[i - 1];
                rows[i].Cells[0].IsEnabled = false;
            }

        }

        private TableRowControl InitRow(string[] labels, int rowIndex, bool rowEnabled = true, bool firstCellEnabled = true, List<ColumnSizeOptionInfo> options = null)
        {
            TableRowControl tableRow = new TableRowControl();

            for (int i = 0; i < labels.Length; i++)
            {
                TableCellControl cell = new TableCellControl();

                // A cell is editable only when its row is, and column 0 also needs
                // firstCellEnabled.
                bool cellEnabled = false;
                if (rowEnabled)
                {
                    if (i == 0)
                    {
                        cellEnabled = firstCellEnabled;
                    }
                    else
                    {
                        cellEnabled = true;
                    }
                }

                cell.IsEnabled = cellEnabled;

                string columnType = null;

                if (options != null && i < options.Count)
                {
                    columnType = options[i].WidthType;
                }

                // The width type comes from the option at the same index, or null when options are
                // missing or too short. The looked-up limit applies only to editable cells, and
                // read-only cells get 0.
                int maxLimit = RegistrationRules.Instance.GetTableCellLimitation(columnType);

                cell.CharacterLimitation = cellEnabled ? maxLimit : 0;

                // Null or empty labels become string.Empty, so no cell value is null.
                cell.Value = string.IsNullOrEmpty(labels[i]) ? string.Empty : labels[i];

                cell.RowIndex = rowIndex;
                cell.ColumnIndex = i;
                tableRow.Cells.Add(cell); //Add cell to row list
            }

            return tableRow;
        }

        public string[] FirstColumnValues { get; set; }

        public bool IsFirstColumnFixed { get => isFirstColumnFixed; private set => SetProperty(ref isFirstColumnFixed, value); }

        private T[,] ResizeArray<T>(T[,] original, int rows, int cols)
        {
            var newArray = new T[rows, cols];
            int minRows = Math.Min(rows, original.GetLength(0));
            int minCols = Math.Min(cols, original.GetLength(1));
            for (int i = 0; i < minRows; i++)
                for (int j = 0; j < minCols; j++)
                    newArray[i, j] = original[i, j];
            return newArray;
        }

        /// <summary>
        /// This loads stored values from data.MetaData.Rows, a row-by-column array that holds
        /// neither the header nor a fixed first column.
        /// </summary>
        public override void InitData(FormControlBase data, bool lockForEdit = false)
        {
            base.InitData(data, lockForEdit);
            if (data.MetaData != null && data.MetaData.Rows != null)
            {
                bool resized = false;
                int oldColCount = data.MetaData.Rows.GetLength(1);
                int oldRowCount = data.MetaData.Rows.GetLength(0);
                int newRowCount = rows.Count - 1;
                // When column 0 is fixed, stored column j goes to cell j + 1.
                int offset = isFirstColumnFixed ? 1 : 0;
                int newColCount = rows[0].Cells.Count - offset;

                // If the stored row count differs from the table's data rows, nothing is loaded or
                // locked, and the cells keep their Init values.
                if (oldRowCount != newRowCount)
                {
                    resized = true;
                }


                if (!resized)
                {
                    for (int i = 0; i < oldRowCount; i++)
                    {
                        var row = rows[i + 1];
                        for (int j = 0; j < newColCount; j++)
                        {
                            // Width mismatches are tolerated. Example: a 4-cell header with a
                            // fixed column gives newColCount 3, and 2 stored columns fill cells 1
                            // and 2; cell 3 keeps its value but is still locked under lockForEdit.
                            if (j < oldColCount)
                            {
                                row.Cells[j + offset].Value = data.MetaData.Rows[i, j];
                            }

                            if (lockForEdit)
                            {
                                row.Cells[j + offset].IsEnabled = false;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every cell must be non-empty, including header labels and fixed first-column cells. The
        /// first empty cell returns false.
        /// </summary>
        public override bool Valid()
        {
            bool valid = true;
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    if (string.IsNullOrEmpty(rows[i].Cells[j].Value))
                        return false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Rows are rebuilt cell by cell, copying the enabled state, value and indices, so edits to
        /// the clone do not reach this control's cells.
        /// </summary>
        public override FormControlBase Clone()
        {
            TableFormControl newControl = new TableFormControl(this);
            newControl.Rows = new List<TableRowControl>();
            newControl.IsFirstColumnFixed = IsFirstColumnFixed;
            newControl.isParentSubmitted = isParentSubmitted;
            for (int i = 0; i < rows.Count; i++)
            {
                TableRowControl row = new TableRowControl();

                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCellControl cell = new TableCellControl();
                    cell.IsEnabled = rows[i].Cells[j].IsEnabled;
                    cell.Value = rows[i].Cells[j].Value;
                    cell.RowIndex = rows[i].Cells[j].RowIndex;
                    cell.ColumnIndex = rows[i].Cells[j].ColumnIndex;
                    row.Cells.Add(cell);
                }

                newControl.Rows.Add(row);
            }

            return newControl;
        }


        /// <summary>
        /// After base.Equals, the tables must match in row and cell counts and in each cell's
        /// enabled flag, indices and value. The == operator compares string values by content.
        /// </summary>
        public override bool Equals(FormControlBase other)
        {
            if (base.Equals(other))
            {
                var otherAsTable = other as TableFormControl;
                if (rows.Count != otherAsTable.rows.Count)
                    return false;

                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Cells.Count != otherAsTable.rows[i].Cells.Count)
                        return false;
                    for (int j = 0; j < rows[i].Cells.Count; j++)
                    {
                        if (rows[i].Cells[j].IsEnabled != otherAsTable.rows[i].Cells[j].IsEnabled)
                            return false;

                        if (rows[i].Cells[j].ColumnIndex != otherAsTable.rows[i].Cells[j].ColumnIndex)
                            return false;

                        if (rows[i].Cells[j].RowIndex != otherAsTable.rows[i].Cells[j].RowIndex)
                            return false;

                        if (rows[i].Cells[j].Value != otherAsTable.rows[i].Cells[j].Value)
                            return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A table row whose Cells list starts empty; InitRow appends one cell per column.
    /// </summary>
    public class TableRowControl
    {
        public List<TableCellControl> Cells { get; set; }
        public TableRowControl()
        {
            Cells = new List<TableCellControl>();
        }
    }
}
