using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class Student_scores_App_TasksController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public Student_scores_App_TasksController()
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
        public List<Models.Student_scores_App_Task> GetAllTasksScores()
        {
            // SQL query
            string query = "SELECT * FROM Student_scores_App_Task";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            List<Models.Student_scores_App_Task> taskscores = lerScores(cmd);
            conn.Close();
            return taskscores;
        }

        [HttpGet]
        public List<Models.Student_scores_App_Task> GetAllTaskScoresStudent(string id_student)
        {
            return scoresStudent(id_student, null, null, null);
        }

        [HttpGet]
        public List<Models.Student_scores_App_Task> GetAppAllTaskScoresStudent(string id_student, string id_app)
        {
            return scoresStudent(id_student, id_app, null, null);
        }

        [HttpGet]
        public List<Models.Student_scores_App_Task> GetLevelScoresStudent(string id_student, string id_app, string nro_nivel)
        {
            return scoresStudent(id_student, id_app, nro_nivel, null);
        }

        [HttpGet]
        public List<Models.Student_scores_App_Task> GetTaskScoresStudent(string id_student, string id_app, string nro_nivel, string nro_tarefa)
        {
            return scoresStudent(id_student, id_app, nro_nivel, nro_tarefa);
        }

        //Scores do aluno cuja id é "name_number", da app, do nível e da tarefa que não sejam null
        private List<Models.Student_scores_App_Task> scoresStudent(string id_student, string id_app, string nro_nivel, string nro_tarefa)
        {
            string[] partes = id_student.Split('_');
            if (partes.Length != 2 || partes[0] == "" || partes[1] == "")
            {
                return new List<Models.Student_scores_App_Task>();
            }

            // SQL query
            string query = "SELECT * FROM Student_scores_App_Task WHERE Student_name=@Student_name AND Student_number=@Student_number";

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@Student_name", partes[0]);
            cmd.Parameters.AddWithValue("@Student_number", partes[1]);
            if (id_app != null)
            {
                cmd.CommandText += " AND App_appID=@App_appID";
                cmd.Parameters.AddWithValue("@App_appID", id_app);
            }
            if (nro_nivel != null)
            {
                cmd.CommandText += " AND App_Level_level_number=@App_Level_level_number";
                cmd.Parameters.AddWithValue("@App_Level_level_number", nro_nivel);
            }
            if (nro_tarefa != null)
            {
                cmd.CommandText += " AND App_Task_task=@App_Task_task";
                cmd.Parameters.AddWithValue("@App_Task_task", nro_tarefa);
            }

            conn.Open();
            List<Models.Student_scores_App_Task> taskscores = lerScores(cmd);
            conn.Close();
            return taskscores;
        }

        private List<Models.Student_scores_App_Task> lerScores(SqlCommand cmd)
        {
            List<Models.Student_scores_App_Task> taskscores = new List<Models.Student_scores_App_Task>();
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                Models.Student_scores_App_Task st = new Models.Student_scores_App_Task()
                {
                    Student_name = "" + res["Student_name"],
                    Student_number = "" + res["Student_number"],
                    App_appID = "" + res["App_appID"],
                    App_Level_level_number = int.Parse("" + res["App_Level_level_number"]),
                    App_Task_task = int.Parse("" + res["App_Task_task"]),
                    score_date = "" + res["score_date"],
                    task_score = int.Parse("" + res["task_score"]),
                    task_time = int.Parse("" + res["task_time"])
                };
                taskscores.Add(st);
            }
            return taskscores;
        }

        public bool existeApp_Task(string appID, int level_number, int task)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT task FROM App_Task WHERE App_appID=@App_appID AND App_Level_level_number=@level_number AND task=@task";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@App_appID", appID ?? "");
            cmd.Parameters.AddWithValue("@level_number", level_number);
            cmd.Parameters.AddWithValue("@task", task);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["task"];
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
        public void PutScoreTask([FromBody] Models.Student_scores_App_Task score_task)
        {
            if (new Student_scores_App_LevelsController().existeStudent(score_task.Student_name, score_task.Student_number) && existeApp_Task(score_task.App_appID, score_task.App_Level_level_number, score_task.App_Task_task))
            {
                string sql = "INSERT INTO Student_scores_App_Task (Student_name, Student_number, App_appID, App_Level_level_number, App_Task_task, score_date, task_score, task_time) VALUES(@Student_name, @Student_number, @App_appID, @App_Level_level_number, @App_Task_task, @score_date, @task_score, @task_time)";

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@Student_name", score_task.Student_name ?? "");
                cmd.Parameters.AddWithValue("@Student_number", score_task.Student_number ?? "");
                cmd.Parameters.AddWithValue("@App_appID", score_task.App_appID ?? "");
                cmd.Parameters.AddWithValue("@App_Level_level_number", score_task.App_Level_level_number);
                cmd.Parameters.AddWithValue("@App_Task_task", score_task.App_Task_task);
                cmd.Parameters.AddWithValue("@score_date", score_task.score_date ?? "");
                cmd.Parameters.AddWithValue("@task_score", score_task.task_score);
                cmd.Parameters.AddWithValue("@task_time", score_task.task_time);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            else
            {
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
