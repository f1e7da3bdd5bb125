/*
 * Serves the App_Task table over Web API: it filters tasks by app, by app and level, or by app,
 * level and task number, and it inserts new tasks. Each instance holds one SqlConnection, and each
 * action opens and closes it around its query. A task is inserted only under a level that exists.
 * PutApp_Task asks existeApp_Level first, and existeApp_Level closes the connection before the
 * insert opens it again.
 */
using dyscalculia_api_f4.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class App_TasksController : ApiController
    {
        //Conexão ao Servidor SQL
        private string conString = System.Configuration.ConfigurationManager.ConnectionStrings["Alunos_Discalculia"].ConnectionString;
        private SqlConnection conn;

        public App_TasksController()
        {
            // The connection is created unopened; each action opens it only for its own command.
            conn = new SqlConnection(conString);
        }

        //Fecha a ligação no fim do pedido, também quando um comando falhou
        protected override void Dispose(bool disposing)
        {
            // Only the managed path releases the connection; base.Dispose still runs in both
            // cases.
            if (disposing)
            {
                conn.Dispose();
            }
            base.Dispose(disposing);
        }

        [HttpGet]
        public List<App_Task> GetAllAppTasks()
        {
            List<App_Task> lista = new List<App_Task>();

            string query = "SELECT * FROM App_Task";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                // Both number columns pass through string concatenation, so a NULL in either
                // becomes "" and Int32.Parse throws FormatException.
                App_Task A = new App_Task
                {
                    task = Int32.Parse(dr["task"] + ""),
                    App_Level_level_number = Int32.Parse(dr["App_Level_level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public List<App_Task> GetAllTasksFromApp(string app)
        {
            List<App_Task> lista = new List<App_Task>();

            string query = "SELECT * FROM App_Task WHERE App_appID=@app";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@app", app ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                App_Task A = new App_Task
                {
                    task = Int32.Parse(dr["task"] + ""),
                    App_Level_level_number = Int32.Parse(dr["App_Level_level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public List<App_Task> GetAllTasksFromAppLevel(string app, string level)
        {
            List<App_Task> lista = new List<App_Task>();

            string query = "SELECT * FROM App_Task WHERE App_appID=@app AND App_Level_level_number=@level";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@app", app ?? "");
            // level arrives as route text, not as an int, and is passed as a string parameter. A
            // null becomes an empty string, so the parameter is never missing.
            cmd.Parameters.AddWithValue("@level", level ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                App_Task A = new App_Task
                {
                    task = Int32.Parse(dr["task"] + ""),
                    App_Level_level_number = Int32.Parse(dr["App_Level_level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public App_Task GetTask(string app, string level, string task)
        {
            // All three key columns must match, and at most the first matching row is returned.
            string query = "SELECT * FROM App_Task WHERE App_appID=@app AND App_Level_level_number=@level AND task=@task";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@app", app ?? "");
            cmd.Parameters.AddWithValue("@level", level ?? "");
            cmd.Parameters.AddWithValue("@task", task ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            // Returns from inside the loop after the first row, closing the connection first. When
            // nothing matched, the loop never runs and null is returned.
            while (dr.Read())
            {
                App_Task A = new App_Task
                {
                    task = Int32.Parse(dr["task"] + ""),
                    App_Level_level_number = Int32.Parse(dr["App_Level_level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                conn.Close();

                return (A);
            }

            conn.Close();

            return null;
        }

        /// <summary>
        /// True only when exactly one App_Level row has this app and level number; no row or
        /// duplicate rows give false.
        /// </summary>
        public bool existeApp_Level(string appID, int level_number)
        {
            List<string> lista = new List<string>();

            string level_str = level_number + "";

            // For level 2 the query text ends in "level_number=2". The number is written into the
            // text, while the app ID stays a parameter.
            string query = "SELECT level_number FROM App_Level WHERE App_appID=@appID AND level_number=" + level_str;

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@appID", appID ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                string A = dr["level_number"] + "";

                lista.Add(A);
            }

            conn.Close();

            if (lista.Count == 1)
                return true;
            return false;
        }

        [HttpPut]
        public void PutApp_Task([FromBody] App_Task app_task)
        {
            // Checking the level also checks the app, since the level row is looked up by both
            // keys.
            if (existeApp_Level(app_task.App_appID, app_task.App_Level_level_number) == true)
            {
                string task = app_task.task + "";
                string app_level = app_task.App_Level_level_number + "";

                // Task 5 at level 2 gives "VALUES(5, 2, @appID)".
                string query = "INSERT INTO App_Task (task, App_Level_level_number, App_appID) VALUES(" + task + ", " + app_level + ", @appID)";
                conn.Open();

                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@appID", app_task.App_appID ?? "");

                cmd.ExecuteNonQuery();

                conn.Close();
            }
            else
            {
                // A missing app or level answers 400 Bad Request and leaves the table unchanged.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
