/*
 * Reads and inserts scores in Student_scores_App_Level. Each row ties a student, known by name
 * plus number, to an app level, with a date, a score and a time. The three filtered reads take a
 * single student key of the form name_number and split it at its one underscore. They then query
 * by both parts, narrowing further by app and by level when those are given. A key of any other
 * shape returns an empty list without opening the connection. PutScoreLevel first confirms through
 * existeStudent and existeApp_Level that both referenced rows exist. Each helper opens and closes
 * the shared connection before PutScoreLevel opens it again for the INSERT.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http;

namespace dyscalculia_api_f4.Controllers
{
    public class Student_scores_App_LevelsController : ApiController
    {
        private string conString;
        private SqlConnection conn;

        public Student_scores_App_LevelsController()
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
        public List<Models.Student_scores_App_Level> GetAllLevelScores()
        {
            List<Models.Student_scores_App_Level> levelscores = new List<Models.Student_scores_App_Level>();

            // SQL query
            string query = "SELECT * FROM Student_scores_App_Level";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                // Level number, score and time go through int.Parse. A NULL in any of them arrives
                // as "" and throws FormatException, which aborts the whole list.
                Models.Student_scores_App_Level sl = new Models.Student_scores_App_Level()
                {
                    Student_name = "" + res["Student_name"],
                    Student_number = "" + res["Student_number"],
                    App_appID = "" + res["App_appID"],
                    App_Level_level_number = int.Parse("" + res["App_Level_level_number"]),
                    score_date = "" + res["score_date"],
                    level_score = int.Parse("" + res["level_score"]),
                    level_time = int.Parse("" + res["level_time"])
                };
                levelscores.Add(sl);
            }
            conn.Close();
            return levelscores;
        }

        /// <summary>
        /// id_student must be non-null, because its Length is read before any check. Returns every
        /// score row of one student, or an empty list when the key is not of the form name_number.
        /// </summary>
        [HttpGet]
        public List<Models.Student_scores_App_Level> GetAllLevelScoresStudent(string id_student)
        {
            List<Models.Student_scores_App_Level> levelscores = new List<Models.Student_scores_App_Level>();

            //Contar separadores nas ids do aluno
            int cont = 0, intervalo1 = 0, intervalo2 = 0;
            // This first pass only measures the key. cont counts underscores, intervalo1 counts
            // the characters before the first underscore and intervalo2 those after it. For
            // example, "Ana_12" gives cont 1, intervalo1 3 and intervalo2 2.
            for (int ln = 0; ln < id_student.Length; ln++)
            {
                if (id_student[ln] != '_')
                {
                    if (cont == 0)
                    {
                        intervalo1++;
                    }
                    else
                    {
                        intervalo2++;
                    }
                }
                else
                {
                    cont++;
                }
            }
            // Accepts exactly one underscore with text on both sides. "Ana12" (cont 0), "Ana_1_2"
            // (cont 2), "_12" (intervalo1 0) and "Ana_" (intervalo2 0) all skip the query and
            // return an empty list.
            if (cont == 1 && intervalo2 > 0 && intervalo1 > 0)
            {
                string name_student = "", number_student = "";
                // cont is reset because the second pass reuses it to tell which side of the
                // underscore it is on.
                cont = 0;
                // Splits at the underscore, so "Ana_12" becomes name_student "Ana" and
                // number_student "12".
                for (int ln = 0; ln < id_student.Length; ln++)
                {
                    if (id_student[ln] != '_')
                    {
                        if (cont == 0)
                        {
                            name_student += id_student[ln];
                        }
                        else
                        {
                            number_student += id_student[ln];
                        }
                    }
                    else
                    {
                        cont++;
                    }
                }


                // SQL query
                string query = "SELECT * FROM Student_scores_App_Level WHERE Student_name=@Student_name AND Student_number=@Student_number";

                // The connection is opened only inside the accepted-key branch, so a rejected key
                // never touches the database.
                conn.Open();
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@Student_name", name_student);
                cmd.Parameters.AddWithValue("@Student_number", number_student);
                SqlDataReader res = cmd.ExecuteReader();
                while (res.Read())
                {
                    Models.Student_scores_App_Level sl = new Models.Student_scores_App_Level()
                    {
                        Student_name = "" + res["Student_name"],
                        Student_number = "" + res["Student_number"],
                        App_appID = "" + res["App_appID"],
                        App_Level_level_number = int.Parse("" + res["App_Level_level_number"]),
                        score_date = "" + res["score_date"],
                        level_score = int.Parse("" + res["level_score"]),
                        level_time = int.Parse("" + res["level_time"])
                    };
                    levelscores.Add(sl);
                }
                conn.Close();
            }
            return levelscores;
        }

        /// <summary>
        /// Uses the same key parsing as GetAllLevelScoresStudent and also limits the rows to one
        /// app. A null id_app is bound as "".
        /// </summary>
        [HttpGet]
        public List<Models.Student_scores_App_Level> GetAppAllLevelScoresStudent(string id_student, string id_app)
        {
            List<Models.Student_scores_App_Level> levelscores = new List<Models.Student_scores_App_Level>();

            //Contar separadores nas ids do aluno
            int cont = 0, intervalo1 = 0, intervalo2 = 0;
            for (int ln = 0; ln < id_student.Length; ln++)
            {
                if (id_student[ln] != '_')
                {
                    if (cont == 0)
                    {
                        intervalo1++;
                    }
                    else
                    {
                        intervalo2++;
                    }
                }
                else
                {
                    cont++;
                }
            }
            // Applies the same acceptance rule: exactly one underscore, with text on both sides.
            if (cont == 1 && intervalo2 > 0 && intervalo1 > 0)
            {
                string name_student = "", number_student = "";
                cont = 0;
                for (int ln = 0; ln < id_student.Length; ln++)
                {
                    if (id_student[ln] != '_')
                    {
                        if (cont == 0)
                        {
                            name_student += id_student[ln];
                        }
                        else
                        {
                            number_student += id_student[ln];
                        }
                    }
                    else
                    {
                        cont++;
                    }
                }


                // SQL query
                string query = "SELECT * FROM Student_scores_App_Level WHERE Student_name=@Student_name AND Student_number=@Student_number AND App_appID=@App_appID";

                conn.Open();
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@Student_name", name_student);
                cmd.Parameters.AddWithValue("@Student_number", number_student);
                cmd.Parameters.AddWithValue("@App_appID", id_app ?? "");
                SqlDataReader res = cmd.ExecuteReader();
                while (res.Read())
                {
                    Models.Student_scores_App_Level sl = new Models.Student_scores_App_Level()
                    {
                        Student_name = "" + res["Student_name"],
                        Student_number = "" + res["Student_number"],
                        App_appID = "" + res["App_appID"],
                        App_Level_level_number = int.Parse("" + res["App_Level_level_number"]),
                        score_date = "" + res["score_date"],
                        level_score = int.Parse("" + res["level_score"]),
                        level_time = int.Parse("" + res["level_time"])
                    };
                    levelscores.Add(sl);
                }
                conn.Close();
            }
            return levelscores;
        }

        /// <summary>
        /// Adds a level filter on top of GetAppAllLevelScoresStudent. The level arrives as the
        /// string nro_nivel and is bound as given, with null becoming "".
        /// </summary>
        [HttpGet]
        public List<Models.Student_scores_App_Level> GetLevelScoresStudent(string id_student, string id_app, string nro_nivel)
        {
            List<Models.Student_scores_App_Level> levelscores = new List<Models.Student_scores_App_Level>();

            //Contar separadores nas ids do aluno
            int cont = 0, intervalo1 = 0, intervalo2 = 0;
            for (int ln = 0; ln < id_student.Length; ln++)
            {
                if (id_student[ln] != '_')
                {
                    if (cont == 0)
                    {
                        intervalo1++;
                    }
                    else
                    {
                        intervalo2++;
                    }
                }
                else
                {
                    cont++;
                }
            }
            // A malformed key returns the empty list before any app or level value is used.
            if (cont == 1 && intervalo2 > 0 && intervalo1 > 0)
            {
                string name_student = "", number_student = "";
                cont = 0;
                for (int ln = 0; ln < id_student.Length; ln++)
                {
                    if (id_student[ln] != '_')
                    {
                        if (cont == 0)
                        {
                            name_student += id_student[ln];
                        }
                        else
                        {
                            number_student += id_student[ln];
                        }
                    }
                    else
                    {
                        cont++;
                    }
                }


                // SQL query
                string query = "SELECT * FROM Student_scores_App_Level WHERE Student_name=@Student_name AND Student_number=@Student_number AND App_appID=@App_appID AND App_Level_level_number=@App_Level_level_number";

                conn.Open();
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@Student_name", name_student);
                cmd.Parameters.AddWithValue("@Student_number", number_student);
                cmd.Parameters.AddWithValue("@App_appID", id_app ?? "");
                cmd.Parameters.AddWithValue("@App_Level_level_number", nro_nivel ?? "");
                SqlDataReader res = cmd.ExecuteReader();
                while (res.Read())
                {
                    Models.Student_scores_App_Level sl = new Models.Student_scores_App_Level()
                    {
                        Student_name = "" + res["Student_name"],
                        Student_number = "" + res["Student_number"],
                        App_appID = "" + res["App_appID"],
                        App_Level_level_number = int.Parse("" + res["App_Level_level_number"]),
                        score_date = "" + res["score_date"],
                        level_score = int.Parse("" + res["level_score"]),
                        level_time = int.Parse("" + res["level_time"])
                    };
                    levelscores.Add(sl);
                }
                conn.Close();
            }
            return levelscores;
        }

        /// <summary>
        /// Returns true only when exactly one Student row matches both name and number. No match
        /// and duplicate matches both give false. The connection is left closed for the caller.
        /// </summary>
        public bool existeStudent(string name, string number)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT name FROM Student WHERE name=@name AND number=@number";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@name", name ?? "");
            cmd.Parameters.AddWithValue("@number", number ?? "");
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["name"];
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
        /// Applies the same exactly-one rule to App_Level, keyed by app id and level number. The
        /// level is bound as an int.
        /// </summary>
        public bool existeApp_Level(string appID, int level_number)
        {
            List<string> ids = new List<string>();

            // SQL query
            string query = "SELECT level_number FROM App_Level WHERE App_appID=@App_appID AND level_number=@level_number";

            conn.Open();
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@App_appID", appID ?? "");
            cmd.Parameters.AddWithValue("@level_number", level_number);
            SqlDataReader res = cmd.ExecuteReader();
            while (res.Read())
            {
                string c = "" + res["level_number"];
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
        public void PutScoreLevel([FromBody] Models.Student_scores_App_Level score_level)
        {
            // The student check runs first, and && skips the level check when it fails. For
            // example, a known student with level 7 absent for that app gives true && false, so
            // nothing is inserted and the client gets 400.
            if (existeStudent(score_level.Student_name, score_level.Student_number) && existeApp_Level(score_level.App_appID, score_level.App_Level_level_number))
            {
                string sql = "INSERT INTO Student_scores_App_Level (Student_name, Student_number, App_appID, App_Level_level_number, score_date, level_score, level_time) VALUES(@Student_name, @Student_number, @App_appID, @App_Level_level_number, @score_date, @level_score, @level_time)";

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                // Here the student comes as separate name and number fields in the body, not as
                // the name_number key used by the GET actions.
                cmd.Parameters.AddWithValue("@Student_name", score_level.Student_name ?? "");
                cmd.Parameters.AddWithValue("@Student_number", score_level.Student_number ?? "");
                cmd.Parameters.AddWithValue("@App_appID", score_level.App_appID ?? "");
                cmd.Parameters.AddWithValue("@App_Level_level_number", score_level.App_Level_level_number);
                cmd.Parameters.AddWithValue("@score_date", score_level.score_date ?? "");
                cmd.Parameters.AddWithValue("@level_score", score_level.level_score);
                cmd.Parameters.AddWithValue("@level_time", score_level.level_time);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            else
            {
                // Sent when either the student or the app level is not found exactly once.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.BadRequest));
            }
        }
    }
}
