using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class TeachersController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public TeachersController()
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
        public List<Models.Teacher> GetAllTeachers()
        {
            List<Models.Teacher> teachers = new List<Models.Teacher>();

            // SQL query
            string query = "SELECT * FROM Teacher";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                Models.Teacher t = new Models.Teacher()
                {
                    teacherID = "" + res["teacherID"]
                };
                teachers.Add(t);
            }
            conn.Close();
            return teachers;
        }

        [HttpGet]
        public Models.Teacher GetTeacher(string id)
        {
            // SQL query
            string query = "SELECT * FROM Teacher WHERE teacherID=@teacherID";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@teacherID", id ?? "");
            SqlDataReader res = cmd.ExecuteReader();

            while (res.Read())
            {
                Models.Teacher t = new Models.Teacher()
                {
                    teacherID = "" + res["teacherID"]
                };
                conn.Close();
                return t;
            }
            conn.Close();
            return null;
        }

        [HttpGet]
        public List<string> GetAllIds()
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT teacherID FROM Teacher";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string t = "" + res["teacherID"];
                ids.Add(t);
            }
            conn.Close();
            return ids;
        }

        [HttpPut]
        public void PutTeacher([FromBody] Models.Teacher teacher)
        {
            // SQL statement
            string sql = "INSERT INTO Teacher (teacherID) VALUES(@teacherID)";

            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@teacherID", teacher.teacherID ?? "");
            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }
}
