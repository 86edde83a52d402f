/*
 * Provides two page helpers: a count of a user's SYS_USERMENU rows for one menu, read on a
 * connection opened and closed within each call, and a string conversion that treats null as
 * empty.
 */
using System;
using System.Configuration;
using MySqlConnector;

namespace mainlib
{
    public class mainfunc
    {
        //使用者可用的選單筆數(0 = 無權限)
        public int CheckUserMenu(string userId, string menuId)
        {
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["NEWPMS"].ConnectionString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM SYS_USERMENU WHERE USER_ID = @USER_ID AND MENU_ID = @MENU_ID", conn);
                cmd.Parameters.AddWithValue("@USER_ID", userId);
                cmd.Parameters.AddWithValue("@MENU_ID", menuId);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public string ISDBNULLT(object value)
        {
            // Both null and DBNull give "", and other values are trimmed, e.g. "  A1 " gives "A1".
            if (value == null || value == DBNull.Value) return "";
            return value.ToString().Trim();
        }
    }
}
