/*
 * Lists, fetches and inserts rows of the Expert table, whose model holds only expertID. The
 * instance's single SqlConnection is opened and closed inside each action. PutExpert writes the
 * row without any prior lookup.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class ExpertsController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public ExpertsController()
        {
            conString = System.Configuration.ConfigurationManager.ConnectionStrings["Alunos_Discalculia"].ConnectionString;
            conn = new SqlConnection(conString);
        }

        //Fecha a ligação no fim do pedido, também quando um comando falhou
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                conn.Dispose();
            }
            base.Dispose(disposing);
        }

        [HttpGet]
        public List<Models.Expert> GetAllExperts()
        {
            List<Models.Expert> experts = new List<Models.Expert>();

            // SQL query
            string query = "SELECT * FROM Expert";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                // A NULL expertID is read as "" because of the string concatenation.
                Models.Expert e = new Models.Expert()
                {
                    expertID = "" + res["expertID"]
                };
                experts.Add(e);
            }
            conn.Close();
            return experts;
        }

        [HttpGet]
        public Models.Expert GetExpert(string id)
        {
            // SQL query
            string query = "SELECT * FROM Expert WHERE expertID=@expertID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            // Null becomes "", so a missing id looks up an empty expertID.
            cmd.Parameters.AddWithValue("@expertID", id ?? "");
            SqlDataReader res = cmd.ExecuteReader();

            // Only the first row is used. The connection is closed before that row is returned,
            // and null is returned when nothing matches.
            while (res.Read())
            {
                Models.Expert e = new Models.Expert()
                {
                    expertID = "" + res["expertID"]
                };
                conn.Close();
                return e;
            }
            conn.Close();
            return null;
        }

        [HttpGet]
        public List<string> GetAllIds()
        {
            // Returns one expertID string per row, without building model objects.
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT expertID FROM Expert";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string e = "" + res["expertID"];
                ids.Add(e);
            }
            conn.Close();
            return ids;
        }

        [HttpPut]
        public void PutExpert([FromBody] Models.Expert expert)
        {
            // SQL statement
            string sql = "INSERT INTO Expert (expertID) VALUES(@expertID)";

            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            // A null expertID is inserted as "".
            cmd.Parameters.AddWithValue("@expertID", expert.expertID ?? "");
            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }
}
