/*
 * Lists, fetches and inserts rows of the Class table through parameterized SQL. Each controller
 * instance builds one SqlConnection, and every action opens it, runs one command and closes it
 * before returning. PutClass calls existeProfessor and existeExpert first; each of them opens and
 * closes that same connection, and only then does PutClass open it again for the INSERT. Columns
 * are read by concatenating them with an empty string, so a database NULL becomes "".
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class ClassesController : ApiController
    {
        private string conString;
        /// <summary>
        /// Shared by every action of this instance. Each action opens and closes it rather than
        /// holding it open, and Dispose releases it.
        /// </summary>
        private SqlConnection conn;

        public ClassesController()
        {
            // If no connection string with this name is configured, the indexer returns null and
            // reading ConnectionString throws NullReferenceException.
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
        public List<Models.Class> GetAllClasses()
        {
            List<Models.Class> classes = new List<Models.Class>();

            // SQL query
            string query = "SELECT * FROM Class";

            // SqlConnection.Open throws if the connection is already open, so each action relies
            // on the one before it having closed the connection.
            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                // DBNull concatenates to "". A NULL scholarship_level therefore reaches int.Parse
                // as "" and throws FormatException, which fails the whole list.
                Models.Class c = new Models.Class()
                {
                    classID = "" + res["classID"],
                    scholarship_level = int.Parse("" + res["scholarship_level"]),
                    Teacher_teacherID = "" + res["Teacher_teacherID"],
                    Expert_expertID = "" + res["Expert_expertID"]
                };
                classes.Add(c);
            }
            conn.Close();
            return classes;
        }

        [HttpGet]
        public Models.Class GetClass(string id)
        {
            // SQL query
            string query = "SELECT * FROM Class WHERE classID=@classID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            // A null id is bound as "", so it matches only a class whose classID is empty.
            cmd.Parameters.AddWithValue("@classID", id ?? "");
            SqlDataReader res = cmd.ExecuteReader();

            // The body runs at most once. The first matching row is mapped and returned after the
            // connection is closed, and with no row the method falls through to return null.
            while (res.Read())
            {
                Models.Class c = new Models.Class()
                {
                    classID = "" + res["classID"],
                    scholarship_level = int.Parse("" + res["scholarship_level"]),
                    Teacher_teacherID = "" + res["Teacher_teacherID"],
                    Expert_expertID = "" + res["Expert_expertID"]
                };
                conn.Close();
                return c;
            }
            conn.Close();
            return null;
        }

        [HttpGet]
        public List<string> GetAllIds()
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT classID FROM Class";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["classID"];
                ids.Add(c);
            }
            conn.Close();
            return ids;
        }

        /// <summary>
        /// Returns true only when exactly one Teacher row matches. Both zero and several matches
        /// give false. It leaves the connection closed so that PutClass can open it again.
        /// </summary>
        public bool existeProfessor(string teacherID)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT teacherID FROM Teacher WHERE teacherID=@teacherID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@teacherID", teacherID ?? "");
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["teacherID"];
                ids.Add(c);
            }
            conn.Close();

            if (ids.Count == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same exactly-one rule to the Expert table.
        /// </summary>
        public bool existeExpert(string expertID)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT expertID FROM Expert WHERE expertID=@expertID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@expertID", expertID ?? "");
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["expertID"];
                ids.Add(c);
            }
            conn.Close();

            if (ids.Count == 1)
            {
                return true;
            }

            return false;
        }

        [HttpPut]
        public void PutClass([FromBody] Models.Class classs)
        {
            // Nothing is written unless both checks pass, and && skips the expert lookup when the
            // teacher check fails. For example, a known teacher with an unknown expert gives true
            // && false, so no row is inserted and the client gets 400.
            if (existeProfessor(classs.Teacher_teacherID) && existeExpert(classs.Expert_expertID))
            {
                string sql = "INSERT INTO Class (classID, scholarship_level, Teacher_teacherID, Expert_expertID) VALUES(@classID, @scholarship_level, @Teacher_teacherID, @Expert_expertID)";

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@classID", classs.classID ?? "");
                cmd.Parameters.AddWithValue("@scholarship_level", classs.scholarship_level);
                cmd.Parameters.AddWithValue("@Teacher_teacherID", classs.Teacher_teacherID ?? "");
                cmd.Parameters.AddWithValue("@Expert_expertID", classs.Expert_expertID ?? "");
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            else
            {
                // Web API turns this exception into the given 400 response, which has no body.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
