using Xunit;

namespace dyscalculia_api_f4.Tests
{
    [Collection("program")]
    public class SchoolTests
    {
        readonly RunningProgram program;

        public SchoolTests(RunningProgram program)
        {
            this.program = program;
            program.Put("api/teachers/put", """{"teacherID":"school_teacher"}""");
            program.Put("api/experts/put", """{"expertID":"school_expert"}""");
        }

        string PutClass(string classID, string teacherID = "school_teacher", string expertID = "school_expert")
        {
            string json = $$"""{"classID":"{{classID}}","scholarship_level":3,"Teacher_teacherID":"{{teacherID}}","Expert_expertID":"{{expertID}}"}""";
            program.Put("api/classes/put", json);
            return json;
        }

        string PutStudent(string name, string classID)
        {
            string json = $$"""{"name":"{{name}}","number":"7","age":9,"gender":"F","Class_classID":"{{classID}}"}""";
            program.Put("api/students/put", json);
            return json;
        }

        [Fact]
        public void ClassesArePutAndRead()
        {
            string first = PutClass("classes1"), second = PutClass("classes2");
            Assert.Contains(first + "," + second, program.Get("api/classes"));
            Assert.Contains("\"classes1\",\"classes2\"", program.Get("api/classes/ids"));
            Assert.Equal(second, program.Get("api/classes/classes2"));
        }

        [Fact]
        public void StudentsArePutAndRead()
        {
            PutClass("students");
            string first = PutStudent("Ana", "students"), second = PutStudent("Rui", "students");
            Assert.Contains(first + "," + second, program.Get("api/students"));
            Assert.Contains("\"Ana,7\",\"Rui,7\"", program.Get("api/students/ids"));
            Assert.Equal(second, program.Get("api/students/Rui"));
        }

        [Fact]
        public void AFailedPutLeavesNoDatabaseConnectionOpen()
        {
            PutClass("failed");
            string student = PutStudent("Twice", "failed");
            int before = DatabaseConnections();
            for (int i = 0; i < 10; i++)
                Assert.Equal(500, program.Put("api/students/put", student));
            Assert.InRange(DatabaseConnections(), 0, before + 1);
        }

        // Connections that the SQL Server stand-in has accepted on 127.0.0.1:1433 and that are still open
        static int DatabaseConnections() =>
            File.ReadLines("/proc/net/tcp").Count(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries) is var f && f[1].EndsWith(":0599") && f[3] == "01");

        [Fact]
        public void LevelScoresArePutAndRead()
        {
            PutClass("scores");
            PutStudent("Eva", "scores");
            program.Put("api/apps/put", """{"appID":"scores","name":"Scores"}""");
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"scores"}""");
            program.Put("api/app_levels/put", """{"level_number":2,"App_appID":"scores"}""");
            string level1 = """{"Student_name":"Eva","Student_number":"7","App_appID":"scores","App_Level_level_number":1,"score_date":"2026-12-01","level_score":80,"level_time":30}""";
            string level2 = """{"Student_name":"Eva","Student_number":"7","App_appID":"scores","App_Level_level_number":2,"score_date":"2026-12-02","level_score":60,"level_time":45}""";
            program.Put("api/score_levels/put", level1);
            program.Put("api/score_levels/put", level2);
            Assert.Contains(level1 + "," + level2, program.Get("api/score_levels"));
            Assert.Equal("[" + level1 + "," + level2 + "]", program.Get("api/score_levels/Eva_7"));
            Assert.Equal("[" + level1 + "," + level2 + "]", program.Get("api/score_levels/Eva_7/scores"));
            Assert.Equal("[" + level2 + "]", program.Get("api/score_levels/Eva_7/scores/2"));
        }

        [Fact]
        public void TaskScoresArePutAndRead()
        {
            PutClass("tasks");
            PutStudent("Ivo", "tasks");
            program.Put("api/apps/put", """{"appID":"task_scores","name":"Task scores"}""");
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"task_scores"}""");
            program.Put("api/app_levels/put", """{"level_number":2,"App_appID":"task_scores"}""");
            program.Put("api/app_tasks/put", """{"task":1,"App_Level_level_number":1,"App_appID":"task_scores"}""");
            program.Put("api/app_tasks/put", """{"task":2,"App_Level_level_number":1,"App_appID":"task_scores"}""");
            program.Put("api/app_tasks/put", """{"task":1,"App_Level_level_number":2,"App_appID":"task_scores"}""");
            string task1 = """{"Student_name":"Ivo","Student_number":"7","App_appID":"task_scores","App_Level_level_number":1,"App_Task_task":1,"score_date":"2026-12-01","task_score":80,"task_time":30}""";
            string task2 = """{"Student_name":"Ivo","Student_number":"7","App_appID":"task_scores","App_Level_level_number":1,"App_Task_task":2,"score_date":"2026-12-01","task_score":50,"task_time":20}""";
            string level2 = """{"Student_name":"Ivo","Student_number":"7","App_appID":"task_scores","App_Level_level_number":2,"App_Task_task":1,"score_date":"2026-12-02","task_score":70,"task_time":25}""";
            Assert.Equal(200, program.Put("api/score_tasks/put", task1));
            program.Put("api/score_tasks/put", task2);
            program.Put("api/score_tasks/put", level2);
            program.Put("api/score_tasks/put", task1.Replace("\"App_Task_task\":1", "\"App_Task_task\":3"));
            string all = "[" + task1 + "," + task2 + "," + level2 + "]";
            Assert.Contains(all.Trim('[', ']'), program.Get("api/score_tasks"));
            Assert.Equal(all, program.Get("api/score_tasks/Ivo_7"));
            Assert.Equal(all, program.Get("api/score_tasks/Ivo_7/task_scores"));
            Assert.Equal("[]", program.Get("api/score_tasks/Ivo_7/other_app"));
            Assert.Equal("[" + task1 + "," + task2 + "]", program.Get("api/score_tasks/Ivo_7/task_scores/1"));
            Assert.Equal("[" + task2 + "]", program.Get("api/score_tasks/Ivo_7/task_scores/1/2"));
            Assert.Equal("[]", program.Get("api/score_tasks/Ivo_7_"));
        }

        [Fact]
        public void WhatItRestsOnMustExistAndStudentIdsHaveTwoParts()
        {
            PutClass("no_teacher", teacherID: "nobody");
            PutClass("no_expert", expertID: "nobody");
            Assert.DoesNotContain("no_", program.Get("api/classes/ids"));

            PutStudent("Orphan", "no_such_class");
            Assert.Equal("null", program.Get("api/students/Orphan"));

            program.Put("api/apps/put", """{"appID":"ghost","name":"Ghost"}""");
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"ghost"}""");
            program.Put("api/score_levels/put", """{"Student_name":"Ghost","Student_number":"1","App_appID":"ghost","App_Level_level_number":1,"score_date":"2026-12-01","level_score":1,"level_time":1}""");
            Assert.Equal("[]", program.Get("api/score_levels/Ghost_1"));

            PutClass("ids");
            PutStudent("Ids", "ids");
            program.Put("api/score_levels/put", """{"Student_name":"Ids","Student_number":"7","App_appID":"ghost","App_Level_level_number":1,"score_date":"2026-12-01","level_score":1,"level_time":1}""");
            Assert.NotEqual("[]", program.Get("api/score_levels/Ids_7"));
            foreach (string id in new[] { "Ids7", "Ids_7_", "_7", "Ids_" })
                Assert.Equal("[]", program.Get("api/score_levels/" + id));
        }
    }
}
