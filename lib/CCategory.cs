using System.Data;
using MySql.Data.MySqlClient;

namespace BackOfficeClass.Configuration
{
    public class CCategory
    {
        /// <summary>
        /// The shops (product levels) not deleted that productlevelaccess grants to the staff role.
        /// A productLevelId of -999 returns all of them, another id that shop alone.
        /// </summary>
        public DataTable GetProductLevelAccess(int productLevelId, int staffRoleId, MySqlConnection conn)
        {
            string sql  = "SELECT pl.ProductLevelID,pl.ProductLevelName";
            sql += "\r\n FROM productlevel AS pl";
            sql += "\r\n JOIN productlevelaccess AS pla ON(pl.ProductLevelID=pla.ProductLevelID)";
            sql += "\r\n WHERE pl.Deleted = 0";
            sql += "\r\n AND pla.StaffRoleID = @staffRoleId";

            if (productLevelId != -999)
                sql += "\r\n AND pl.ProductLevelID = @productLevelId";

            sql += "\r\n ORDER BY pl.ProductLevelID";

            MySqlCommand cmd = new MySqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@staffRoleId", staffRoleId);
            cmd.Parameters.AddWithValue("@productLevelId", productLevelId);

            DataTable dt = new DataTable();
            new MySqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }
}
