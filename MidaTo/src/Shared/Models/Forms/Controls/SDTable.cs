/*
 * Models a form's table control as a list of rows, up to seven column headers, and the image data
 * it inherits from DefinitionWithImages. CloneFromDefinition turns a definition's ordered row
 * references into blank rows. BuildTable then gives the header values to every row so it can build
 * its cells, and FillRowsData asks every row to fill its value. Clone copies a filled table with
 * its rows and images. Equals compares ids, rows and images but not headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDTable: DefinitionWithImages, IEquatable<SDTable>
    {
        /// <summary>
        /// Rows in display order. Equals compares them pairwise by index, so the same rows in a
        /// different order make two tables unequal.
        /// </summary>
        public List<SDRow> Rows { get; set; }
        /// <summary>
        /// Row references taken from the definition. CloneFromDefinition turns each one into an
        /// empty SDRow keyed by its DefinitionId and Ordinal.
        /// </summary>
        public List<DefinitionBase> OrdinalDefinitionRowIds { get; set; }

        public int RowCount { get; set; }

        /// <summary>
        /// The seven headers are serialized by Newtonsoft.Json under the names Label1 through
        /// Label7, so JSON using those keys fills these properties.
        /// </summary>
        [JsonProperty("Label1")]
        public string ColumnHeader1 { get; set; }
        [JsonProperty("Label2")]
        public string ColumnHeader2 { get; set; }
        [JsonProperty("Label3")]
        public string ColumnHeader3 { get; set; }
        [JsonProperty("Label4")]
        public string ColumnHeader4 { get; set; }
        [JsonProperty("Label5")]
        public string ColumnHeader5 { get; set; }
        [JsonProperty("Label6")]
        public string ColumnHeader6 { get; set; }
        [JsonProperty("Label7")]
        public string ColumnHeader7 { get; set; }

        /// <summary>
        /// Starts with empty Rows and OrdinalDefinitionRowIds lists, so the loops in Clone,
        /// CloneFromDefinition and BuildTable have lists to walk. Also sets pictureType to
        /// FormDefinitons5.
        /// </summary>
        public SDTable() {
            pictureType = Shared.PictureType.FormDefinitons5;
            Rows = new List<SDRow>();
            OrdinalDefinitionRowIds = new List<DefinitionBase>();
        }

        /// <summary>
        /// Lets a table be compared through the base type by casting to SDTable and using the typed
        /// Equals.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null) {
                return false;
            }
            else {
                return Equals((SDTable)other);
            }
        }

        /// <summary>
        /// Two tables are equal when definitionId, dataId, the row count, each row at the same
        /// index and the image data all match. Column headers, RowCount and OrdinalDefinitionRowIds
        /// are not compared.
        /// </summary>
        public bool Equals(SDTable other)
        {
            if(other == null) {
                return false;
            }

            if(!this.definitionId.Equals(other.definitionId)) {
                return false; 
            }  
            
            if(!this.dataId.Equals(other.dataId)) {
                return false; 
            }

            // If only one side has a row list, the tables are unequal.
            if(this.Rows == null && other.Rows != null) {
                return false; 
            }

            if(this.Rows != null && other.Rows == null) {
                return false; 
            }

            if(this.Rows != null && other.Rows != null) {
                if(!this.Rows.Count.Equals(other.Rows.Count)) {
                    return false; 
                }
            }

            for (int i = 0; i < this.Rows.Count;i++) {
                if(!this.Rows[i].Equals(other.Rows[i])) {
                    return false; 
                }     
            }

            // Images are compared last, through DefinitionWithImagesEquals, and only after every
            // row has matched.
            if(!DefinitionWithImagesEquals(other)) {
                return false; 
            }
            
            return true; 
        }

        /// <summary>
        /// Copies the base fields and every row through SDRow.Clone. Headers are left unset, and
        /// OrdinalDefinitionRowIds stays the empty list from the constructor.
        /// </summary>
        public SDTable Clone()
        {
            SDTable table = new SDTable {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,

                Rows = new List<SDRow>()
            };

            for (int i = 0; i < this.Rows.Count; i++)
            {
                table.Rows.Add(this.Rows[i].Clone());
            }

            // The clone always gets its own image list. Each image is copied field by field into a
            // new ImageMetaData, so changing a clone's image object does not change this table's
            // one.
            table.images = new ObservableList<ImageMetaData>();
            if (this.images != null && this.images.Count > 0) {
                for(int i = 0; i < this.images.Count;i++) {
                    ImageMetaData image = this.images[i];
                    ImageMetaData imageClone = new ImageMetaData {
                        Url = image.Url,
                        Status = image.Status,
                        Latitude = image.Latitude,
                        Longitude = image.Longitude,
                        Altitude = image.Altitude,
                        Accuracy = image.Accuracy,
                    };

                    table.images.Add(imageClone);
                }
            }

            return table;
        }
    
        /// <summary>
        /// Builds an empty data table from a definition. The base fields and all seven headers are
        /// copied, and one blank row is made for each entry in OrdinalDefinitionRowIds.
        /// </summary>
        public SDTable CloneFromDefinition() {
            SDTable table = new SDTable {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                ColumnHeader1 = this.ColumnHeader1,
                ColumnHeader2 = this.ColumnHeader2,
                ColumnHeader3 = this.ColumnHeader3,
                ColumnHeader4 = this.ColumnHeader4,
                ColumnHeader5 = this.ColumnHeader5,
                ColumnHeader6 = this.ColumnHeader6,
                ColumnHeader7 = this.ColumnHeader7
            };
            
            List<SDRow> rows = new List<SDRow>(); 
            for (int i = 0; i < this.OrdinalDefinitionRowIds.Count;i++) {
                rows.Add(new SDRow {
                    DefinitionId = this.OrdinalDefinitionRowIds[i].DefinitionId,
                    Ordinal = this.OrdinalDefinitionRowIds[i].Ordinal,
                });
            }

            // Rows are sorted by Ordinal, whatever order the references came in. For ordinals 3,
            // 1, 2 the rows end up as 1, 2, 3.
            table.Rows = rows.OrderBy(x => x.Ordinal).ToList();

            return table;
        }

        /// <summary>
        /// Uses reflection to read every public property whose name starts with ColumnHeader, which
        /// gives the seven header values (null where unset). The same list is passed to each row to
        /// build its cells; with no rows, nothing happens.
        /// </summary>
        public void BuildTable()
        {
            List<object> headers = typeof(SDTable).GetProperties()
                                            .Where(x => x.Name.StartsWith("ColumnHeader"))
                                            .ToArray()
                                            .Select(x => x.GetValue(this))
                                            .ToList();
            for(int i=0; i < this.Rows.Count; i++) {
                this.Rows[i].BuildCellCollection(headers);
            }
        }   


        /// <summary>
        /// Asks each row to fill its value through SDRow.FillValue. An empty table is left as it
        /// is.
        /// </summary>
        public void FillRowsData() 
        {
            for (int i = 0; i < this.Rows.Count; i++)
            {
                this.Rows[i].FillValue();
            }
        }
    }
}
