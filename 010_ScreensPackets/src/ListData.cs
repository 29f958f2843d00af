/*
 * Holds list rows in a DataTable that starts with three bookkeeping columns; Update renumbers the
 * rows and sets alternating zebra flags.
 */
using System;
using System.Data;

namespace Screens.Packets
{
    [Serializable]
    public class ListData
    {
        // Using a DataTable for reasonable serialization across the wire
        public DataTable Table = new DataTable();

        public ListData()
        {
            Table.Columns.Add("Index", typeof(int));
            Table.Columns.Add("Selected", typeof(bool));
            Table.Columns.Add("Zebra", typeof(bool));
        }

        /// <summary>
        /// Indexes follow the current row order, starting at 0.
        /// </summary>
        public void Update()
        {
            int index = 0;
            foreach (DataRow row in Table.Rows)
            {
                row["Index"] = index++;
                // index is already incremented here, so rows 0, 2 and 4 get Zebra true and rows 1
                // and 3 get false.
                row["Zebra"] = index % 2 == 1;
            }
        }

        public override string ToString()
        {
            return Table.Rows.Count.ToString() + " rows";
        }
    }
}
