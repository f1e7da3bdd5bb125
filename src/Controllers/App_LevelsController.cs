/*
 * Serves the App_Level table over Web API: it reads all levels, the levels of one app, or one
 * level by app and number, and it inserts a new level. Each controller instance owns one
 * SqlConnection, and every action opens and closes it around its own command. PutApp_Level calls
 * existeApp first, and existeApp must close the connection before the insert reopens it, because
 * opening a SqlConnection that is already open throws.
 */
using dyscalculia_api_f4.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class App_LevelsController : ApiController
    {
        //Conexão ao Servidor SQL
        private string conString = System.Configuration.ConfigurationManager.ConnectionStrings["Alunos_Discalculia"].ConnectionString;
        private SqlConnection conn;

        public App_LevelsController()
        {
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
        public List<App_Level> GetAllApp_Levels()
        {
            List<App_Level> lista = new List<App_Level>();

            string query = "SELECT * FROM App_Level";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                // A NULL level_number becomes an empty string through the concatenation, and
                // Int32.Parse then throws FormatException for it.
                App_Level A = new App_Level
                {
                    level_number = Int32.Parse(dr["level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public List<App_Level> GetAllLevelsFromApp(string app)
        {
            List<App_Level> lista = new List<App_Level>();

            string query = "SELECT * FROM App_Level WHERE App_appID=@app";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            // A null app is sent as an empty string, so the parameter always has a value;
            // SqlCommand would reject a null value as a parameter that was not supplied.
            cmd.Parameters.AddWithValue("@app", app ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                App_Level A = new App_Level
                {
                    level_number = Int32.Parse(dr["level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public App_Level GetLevel(String app, String level)
        {
            string query = "SELECT * FROM App_Level WHERE App_appID=@app AND level_number=@level";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@app", app ?? "");
            cmd.Parameters.AddWithValue("@level", level ?? "");

            SqlDataReader dr = cmd.ExecuteReader();

            // Only the first row is used: the connection is closed and that level is returned at
            // once. When no row matched, the loop never runs and null is returned.
            while (dr.Read())
            {
                App_Level A = new App_Level
                {
                    level_number = Int32.Parse(dr["level_number"] + ""),
                    App_appID = dr["App_appID"] + ""
                };

                conn.Close();

                return (A);
            }

            conn.Close();

            return null;

        }

        /// <summary>
        /// Returns true only when exactly one App row has this appID; zero rows or duplicate rows
        /// give false. The IDs are collected into a list only so they can be counted.
        /// </summary>
        public bool existeApp(string appID) {
            List<string> lista = new List<string>();

            string query = "SELECT appID FROM App WHERE appID=@appID";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@appID", appID ?? "");

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                string A = dr["appID"] + "";

                lista.Add(A);
            }

            conn.Close();

            if (lista.Count == 1)
                return true;
            return false;
        }

        [HttpPut]
        public void PutApp_Level([FromBody] App_Level app_level)
        {
            if (existeApp(app_level.App_appID))
            {

                // The int is turned into text and placed straight in the query, so 3 gives
                // "VALUES(3, @appID)"; only the app ID goes as a parameter.
                string level_number = app_level.level_number + "";

                string query = "INSERT INTO App_Level (level_number, App_appID) VALUES(" + level_number + ", @appID)";
                conn.Open();

                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@appID", app_level.App_appID ?? "");

                cmd.ExecuteNonQuery();

                conn.Close();
            }
            else
            {
                // An unknown app ends the request with status 400, and no row is written.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
