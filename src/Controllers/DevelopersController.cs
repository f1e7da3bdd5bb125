/*
 * Lists, fetches and inserts rows of the Developer table, whose model carries only developerID.
 * One SqlConnection per controller instance is opened and closed inside each action, and Dispose
 * releases it. PutDeveloper inserts directly, without checking any other table first.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class DevelopersController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public DevelopersController()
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
        public List<Models.Developer> GetAllDevelopers()
        {
            List<Models.Developer> developers = new List<Models.Developer>();

            // SQL query
            string query = "SELECT * FROM Developer";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                // Only developerID is mapped. A NULL value becomes "" through the concatenation.
                Models.Developer d = new Models.Developer()
                {
                    developerID = "" + res["developerID"]
                };
                developers.Add(d);
            }
            conn.Close();
            return developers;
        }

        [HttpGet]
        public Models.Developer GetDeveloper(string id)
        {
            // SQL query
            string query = "SELECT * FROM Developer WHERE developerID=@developerID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            // A null id is bound as "" rather than as a missing parameter value.
            cmd.Parameters.AddWithValue("@developerID", id ?? "");
            SqlDataReader res = cmd.ExecuteReader();

            // Returns the first matching row after closing the connection, or null when the reader
            // yields no row.
            while (res.Read())
            {
                Models.Developer d = new Models.Developer()
                {
                    developerID = "" + res["developerID"]
                };
                conn.Close();
                return d;
            }
            conn.Close();
            return null;
        }

        [HttpGet]
        public List<string> GetAllIds()
        {
            // Reads the same rows as GetAllDevelopers but returns the bare id strings instead of
            // model objects.
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT developerID FROM Developer";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string d = "" + res["developerID"];
                ids.Add(d);
            }
            conn.Close();
            return ids;
        }

        [HttpPut]
        public void PutDeveloper([FromBody] Models.Developer developer)
        {
            // SQL statement
            string sql = "INSERT INTO Developer (developerID) VALUES(@developerID)";

            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            // A null developerID is stored as "".
            cmd.Parameters.AddWithValue("@developerID", developer.developerID ?? "");
            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }
}
