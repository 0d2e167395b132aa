using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        /// <summary>
        /// Opens a connection to the POS database named by the "POS" connection string of web.config.
        /// The caller closes it.
        /// </summary>
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POS"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable dt = new DataTable();
            MySqlDataAdapter adapter = new MySqlDataAdapter(sql, conn);
            adapter.Fill(dt);
            return dt;
        }
    }
}
