/*
 * Serves reads of the Student table and inserts new students. GetStudentByID finds a student by
 * name alone, while GetAllStudentIds lists each student as name and number joined by a comma.
 * PutStudent inserts only after existeTurma finds exactly one class with the given id. That helper
 * opens and closes the shared connection, leaving it closed for the INSERT, and any other outcome
 * throws a 400 response.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class StudentsController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public StudentsController()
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
        public List<Models.Student> GetAllStudents()
        {
            List<Models.Student> students = new List<Models.Student>();

            // SQL query
            string query = "SELECT * FROM Student";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                // age goes through int.Parse. A NULL age reaches it as "" and throws
                // FormatException, failing the whole list.
                Models.Student s = new Models.Student()
                {
                    name = "" + res["name"],
                    number = "" + res["number"],
                    age = int.Parse("" + res["age"]),
                    gender = "" + res["gender"],
                    Class_classID = "" + res["Class_classID"]
                };
                students.Add(s);
            }
            conn.Close();
            return students;
        }

        /// <summary>
        /// The id is compared with the name column, not with number. When several students share a
        /// name, the first row the reader yields is returned, and without ORDER BY that order is
        /// not defined.
        /// </summary>
        [HttpGet]
        public Models.Student GetStudentByID(string id)
        {
            // SQL query
            string query = "SELECT * FROM Student WHERE name=@name";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            // A null id is looked up as an empty name.
            cmd.Parameters.AddWithValue("@name", id ?? "");
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                Models.Student s = new Models.Student()
                {
                    name = "" + res["name"],
                    number = "" + res["number"],
                    age = int.Parse("" + res["age"]),
                    gender = "" + res["gender"],
                    Class_classID = "" + res["Class_classID"]
                };
                conn.Close();
                return s;
            }
            conn.Close();
            return null;
        }

        [HttpGet]
        public List<string> GetAllStudentIds()
        {
            List<string> students = new List<string>();

            // SQL query
            string query = "SELECT name,number FROM Student";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string ids = "";
                string name = "" + res["name"];
                string number = "" + res["number"];
                ids += name;
                ids += ",";
                ids += number;
                students.Add(ids);
            }
            conn.Close();
            return students;
        }

        /// <summary>
        /// Returns true only when exactly one Class row has this classID. Zero or duplicate rows
        /// give false, and the connection is closed again before returning.
        /// </summary>
        public bool existeTurma(string classID)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT classID FROM Class WHERE classID=@classID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@classID", classID ?? "");
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["classID"];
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
        public void PutStudent([FromBody] Models.Student student)
        {
            // A student is created only in an existing class. A null Class_classID is looked up as
            // "", so it fails unless a class with an empty id exists.
            if(existeTurma(student.Class_classID))
            {
                string sql = "INSERT INTO Student (name, number, age, gender, Class_classID) VALUES(@name, @number, @age, @gender, @Class_classID)";

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@name", student.name ?? "");
                cmd.Parameters.AddWithValue("@number", student.number ?? "");
                // age is an int, so AddWithValue infers an integer parameter. The string fields
                // fall back to "" when null.
                cmd.Parameters.AddWithValue("@age", student.age);
                cmd.Parameters.AddWithValue("@gender", student.gender ?? "");
                cmd.Parameters.AddWithValue("@Class_classID", student.Class_classID ?? "");
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            else
            {
                // The response is 400 with no body, and no row is written.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
