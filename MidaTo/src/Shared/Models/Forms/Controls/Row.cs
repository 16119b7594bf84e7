/*
 * Models a table row with text columns Text1 to Text7 and a cell list that pairs column labels
 * with values. BuildCellCollection reads the Text properties into cells by position, and FillValue
 * writes each cell's value back into the same Text property, so BuildCellCollection must run
 * before FillValue. Column positions come from reflection over the properties whose names start
 * with Text, in the order GetProperties returns them. Equals and Clone cover the identifiers, the
 * Text values and the cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDRow : DefinitionBase, IEquatable<SDRow>
    {

        /// <summary>
        /// Cache for Items; filled on first read and not refreshed afterwards.
        /// </summary>
        List<string> items;
        /// <summary>
        /// Assigned by BuildCellCollection, Clone or the private Cells setter; null until one of
        /// them runs.
        /// </summary>
        List<SDCell> cells;

        public string Text1 { get; set; }

        public string Text2 { get; set; }

        public string Text3 { get; set; }

        public string Text4 { get; set; }

        public string Text5 { get; set; }

        public string Text6 { get; set; }

        public string Text7 { get; set; }

        public List<string> Items
        {
            get
            {
                // Built once from the Text properties, so an Items list that was already read does
                // not see later changes to Text1 to Text7; a null Text value becomes a null entry.
                if (items == null)
                {
                    var textProperties = typeof(SDRow).GetProperties().Where(x => x.Name.StartsWith("Text")).ToArray();
                    items = textProperties.Select(x => (string)x.GetValue(this)).ToList();
                }
                return items;
            }
        }

        public List<SDCell> Cells
        {
            get => cells;
            private set => cells = value;
        }

        public SDRow() : base()
        {
        }

        /// <summary>
        /// Compares identifiers, then each Text property with ordinal string equality, where two
        /// nulls count as equal, then cell values position by position over this row's cell count;
        /// Label, Ordinal and Information are not compared.
        /// </summary>
        public bool Equals(SDRow other)
        {
            if (other == null)
            {
                return false;
            }

            if (!definitionId.Equals(other.definitionId))
            {
                return false;
            }
            if (!dataId.Equals(other.dataId))
            {
                return false;
            }
            if(Text1 == null && other.Text1 != null)
            {
                return false;
            }
            if (Text1 != null && other.Text1 == null)
            {
                return false;
            }
            if (Text1 != null && other.Text1 != null)
            {
                if (!Text1.Equals(other.Text1))
                {
                    return false;
                }
            }

            if (Text2 == null && other.Text2 != null)
            {
                return false;
            }
            if (Text2 != null && other.Text2 == null)
            {
                return false;
            }
            if (Text2 != null && other.Text2 != null)
            {
                if (!Text2.Equals(other.Text2))
                {
                    return false;
                }
            }

            if (Text3 == null && other.Text3 != null)
            {
                return false;
            }
            if (Text3 != null && other.Text3 == null)
            {
                return false;
            }
            if (Text3 != null && other.Text3 != null)
            {
                if (!Text3.Equals(other.Text3))
                {
                    return false;
                }
            }

            if (Text4 == null && other.Text4 != null)
            {
                return false;
            }
            if (Text4 != null && other.Text4 == null)
            {
                return false;
            }
            if (Text4 != null && other.Text4 != null)
            {
                if (!Text4.Equals(other.Text4))
                {
                    return false;
                }
            }

            if (Text5 == null && other.Text5 != null)
            {
                return false;
            }
            if (Text5 != null && other.Text5 == null)
            {
                return false;
            }
            if (Text5 != null && other.Text5 != null)
            {
                if (!Text5.Equals(other.Text5))
                {
                    return false;
                }
            }

            if (Text5 == null && other.Text5 != null)
            {
                return false;
            }
            if (Text5 != null && other.Text5 == null)
            {
                return false;
            }
            if (Text5 != null && other.Text5 != null)
            {
                if (!Text5.Equals(other.Text5))
                {
                    return false;
                }
            }

            if (Text6 == null && other.Text6 != null)
            {
                return false;
            }
            if (Text6 != null && other.Text6 == null)
            {
                return false;
            }
            if (Text6 != null && other.Text6 != null)
            {
                if (!Text6.Equals(other.Text6))
                {
                    return false;
                }
            }

            if (Text7 == null && other.Text7 != null)
            {
                return false;
            }
            if (Text7 != null && other.Text7 == null)
            {
                return false;
            }
            if (Text7 != null && other.Text7 != null)
            {
                if (!Text7.Equals(other.Text7))
                {
                    return false;
                }
            }

            // A row with cells and one without are unequal; when both have cells only Value is
            // compared, not Label or Index.
            if(cells == null && other.cells != null)
            {
                return false;
            }

            if (cells != null && other.cells == null)
            {
                return false;
            }

            if (cells != null && other.cells != null)
            {
            
                for (int i = 0; i < cells.Count; i++)
                {
                    if (cells[i].Value == null && other.cells[i].Value != null)
                    {
                        return false;
                    }
                    if (cells[i].Value != null && other.cells[i].Value == null)
                    {
                        return false;
                    }
                    if (cells[i].Value != null && other.cells[i].Value != null)
                    {
                        if (!cells[i].Value.Equals(other.cells[i].Value))
                        {
                            return false;
                        }
                    }
                }
            }
          
            return true;
        }

        /// <summary>
        /// The clone copies each cell's Label, Index and Value, so FillValue on the clone writes
        /// values back to their own Text columns.
        /// </summary>
        public SDRow Clone()
        {
            // The clone always gets a new cell list, left empty when this row has none.
            var clone = new SDRow
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                Text1 = this.Text1,
                Text2 = this.Text2,
                Text3 = this.Text3,
                Text4 = this.Text4,
                Text5 = this.Text5,
                Text6 = this.Text6,
                Text7 = this.Text7,
                cells = new List<SDCell>()
            };

            if (cells != null)
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    clone.cells.Add(new SDCell()
                    {
                        Label = cells[i].Label,
                        Index = cells[i].Index,
                        Value = cells[i].Value
                    });
                }
            }
            return clone;
        }
        /// <summary>
        /// index is zero-based over the Text properties, so index 0 sets Text1 and index 6 sets
        /// Text7; neither cells nor the cached Items list is updated.
        /// </summary>
        public void SetTextValue(string value, int index)
        {
            var textProperties = typeof(SDRow).GetProperties().Where(x => x.Name.StartsWith("Text")).ToArray();
            textProperties[index].SetValue(this, value);
        }

        /// <summary>
        /// cells must already be set by BuildCellCollection or Clone. Each cell's Index picks the
        /// Text property to overwrite: a cell with Index 2 and Value "x" sets Text3 to "x". Text
        /// properties that have no cell keep their values.
        /// </summary>
        public void FillValue()
        {
            var textProperties = typeof(SDRow).GetProperties().Where(x => x.Name.StartsWith("Text")).ToArray();
            for (int i = 0; i < cells.Count; i++)
            {
                textProperties[cells[i].Index].SetValue(this, cells[i].Value);
            }
        }

        /// <summary>
        /// Replaces any existing cells. Each non-null label at position i yields a cell with that
        /// label's text, Index i and the current value of the i-th Text property. Null labels are
        /// skipped but still use up a position, so labels ["Name", null, "Qty"] give cells with
        /// Index 0 holding Text1 and Index 2 holding Text3. lables must not have more entries than
        /// there are Text properties.
        /// </summary>
        public void BuildCellCollection(IList<object> lables)
        {
            cells = new List<SDCell>();
            var textProperties = typeof(SDRow).GetProperties().Where(x => x.Name.StartsWith("Text")).ToArray();
            for (int i = 0; i < lables.Count; i++)
            {
                if (lables[i] != null)
                {
                    var cell = new SDCell
                    {
                        Label = lables[i].ToString(),
                        Index = i,
                        Value = (string)textProperties[i].GetValue(this)
                    };
                    cells.Add(cell);
                }
            }
        }
    }

    /// <summary>
    /// One column of a row: Index is the zero-based Text property position the cell reads from and
    /// writes back to.
    /// </summary>
    public class SDCell
    {
        public string Label { get; set; }
        public int Index { get; set; }
        public string Value { get; set; }
    }
}
