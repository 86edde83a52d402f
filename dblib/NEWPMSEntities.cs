// Replaces the Entity Framework model NEWPMSEntities of the original program: no EF6
// provider for MariaDB is served, so the two members the page uses read the database
// plainly over ADO.NET with MySqlConnector, through the connection string NEWPMS.
using System;
using System.Collections.Generic;
using System.Configuration;
using MySqlConnector;

namespace dblib
{
    public class POS_Posplu
    {
        public string PLU_ID, ITEM_ID, ITEM_NAME, CLASS_NO, UNIT_NAME;
        public int PACK_QTY, PACK_AMT, UNIT_PRICE, OLD_PRICE, DISC_PRICE, N1_QTY, N2_QTY, N2_PRICE, N3_QTY, DB_RATE;
        public string SET_ID, PRO_FLAG, DIS_FLAG, CHG_FLAG, TAX_FLAG, BLANK, IMG;
    }

    public class NEWPMSEntities : IDisposable
    {
        /// <summary>
        /// Opened in the constructor and released in Dispose, so all queries of one instance share
        /// this single open connection.
        /// </summary>
        private MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["NEWPMS"].ConnectionString);

        public NEWPMSEntities()
        {
            conn.Open();
        }

        public IEnumerable<POS_Posplu> POS_Posplu
        {
            get
            {
                List<POS_Posplu> rows = new List<POS_Posplu>();
                // The whole table is read on every access of the property and buffered into a
                // list, so the reader is closed before callers enumerate.
                using (MySqlDataReader dr = new MySqlCommand("SELECT * FROM POS_Posplu", conn).ExecuteReader())
                {
                    while (dr.Read())
                    {
                        POS_Posplu row = new POS_Posplu();
                        // Each public field is read from the column with the same name, so a field
                        // with no such column makes the read throw.
                        foreach (var field in typeof(POS_Posplu).GetFields())
                        {
                            object value = dr[field.Name];
                            // A NULL leaves the field at its default, null or 0; any other value
                            // is converted to the field's type, e.g. a DECIMAL 12.00 becomes the
                            // int 12.
                            if (value != DBNull.Value) field.SetValue(row, Convert.ChangeType(value, field.FieldType));
                        }
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Calls the stored procedure of the same name with both arguments and returns the first
        /// column of each row it yields, as ints.
        /// </summary>
        public IEnumerable<int?> SYS_商品圖檔更新(string PLU_ID, string IMG)
        {
            List<int?> result = new List<int?>();
            MySqlCommand cmd = new MySqlCommand("CALL SYS_商品圖檔更新(@PLU_ID, @IMG)", conn);
            cmd.Parameters.AddWithValue("@PLU_ID", PLU_ID);
            cmd.Parameters.AddWithValue("@IMG", IMG);
            using (MySqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read()) result.Add(Convert.ToInt32(dr[0]));
            }
            return result;
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
