/*
 * Serves the App table over Web API: it lists all apps or only their IDs, looks one up by ID, and
 * inserts an app with its name. Each action opens the controller's single connection, runs one
 * command and closes it. PutApp inserts directly, without the existence check that the level and
 * task controllers use.
 */
using dyscalculia_api_f4.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class AppsController : ApiController
    {
        //Conexão ao Servidor SQL
        private string conString = System.Configuration.ConfigurationManager.ConnectionStrings["Alunos_Discalculia"].ConnectionString;
        private SqlConnection conn;

        public AppsController()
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
        public List<App> GetAllApps()
        {
            List<App> lista = new List<App>();

            string query = "SELECT * FROM App";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);

            SqlDataReader dr = cmd.ExecuteReader();


            while (dr.Read())
            {
                // Column values are joined with "", so a NULL name comes out as an empty string
                // rather than null.
                App A = new App
                {
                    appID = dr["appID"] + "",
                    name = dr["name"] + ""
                };

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpGet]
        public App GetApp(String id)
        {
            string query = "SELECT * FROM App WHERE appID=@appID";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@appID", id ?? "");

            SqlDataReader dr = cmd.ExecuteReader();

            // Returns the first matching app after closing the connection, or null when the ID
            // matched nothing.
            while (dr.Read())
            {
                App A = new App
                {
                    appID = dr["appID"] + "",
                    name = dr["name"] + ""
                };

                conn.Close();

                return (A);
            }

            conn.Close();

            return null;
        }

        [HttpGet]
        public List<string> GetAllIds()
        {
            List<string> lista = new List<string>();

            string query = "SELECT appID FROM App";

            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);

            SqlDataReader dr = cmd.ExecuteReader();


            // Only the appID column is read, so the list holds one string per App row, in the
            // order the server returns them.
            while (dr.Read())
            {
                string A = dr["appID"] + "";

                lista.Add(A);
            }

            conn.Close();

            return lista;
        }

        [HttpPut]
        public void PutApp([FromBody] App app) {
            // Both values go as parameters, and a null ID or name is sent as an empty string.
            string query = "INSERT INTO App (appID, name) VALUES(@appID, @name)";
            conn.Open();

            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@appID", app.appID ?? "");
            cmd.Parameters.AddWithValue("@name", app.name ?? "");

            // If ExecuteNonQuery throws, Close is skipped, and the open connection is released
            // later by Dispose.
            cmd.ExecuteNonQuery();

            conn.Close();
        }
    }
}
