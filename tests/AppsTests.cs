using Xunit;

namespace dyscalculia_api_f4.Tests
{
    [Collection("program")]
    public class AppsTests
    {
        readonly RunningProgram program;

        public AppsTests(RunningProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void AppsArePutAndRead()
        {
            Assert.Equal(200, program.Put("api/apps/put", """{"appID":"apps1","name":"Numbers"}"""));
            program.Put("api/apps/put", """{"appID":"apps2","name":"Counting"}""");
            Assert.Contains("""{"appID":"apps1","name":"Numbers"},{"appID":"apps2","name":"Counting"}""", program.Get("api/apps"));
            Assert.Contains("\"apps1\",\"apps2\"", program.Get("api/apps/ids"));
            Assert.Equal("""{"appID":"apps2","name":"Counting"}""", program.Get("api/apps/apps2"));
        }

        [Fact]
        public void LevelsArePutAndRead()
        {
            program.Put("api/apps/put", """{"appID":"levels","name":"Levels"}""");
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"levels"}""");
            program.Put("api/app_levels/put", """{"level_number":2,"App_appID":"levels"}""");
            string levels = """{"level_number":1,"App_appID":"levels"},{"level_number":2,"App_appID":"levels"}""";
            Assert.Contains(levels, program.Get("api/app_levels"));
            Assert.Equal("[" + levels + "]", program.Get("api/app_levels/levels"));
            Assert.Equal("""{"level_number":2,"App_appID":"levels"}""", program.Get("api/app_levels/levels/2"));
        }

        [Fact]
        public void TasksArePutAndRead()
        {
            program.Put("api/apps/put", """{"appID":"tasks","name":"Tasks"}""");
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"tasks"}""");
            program.Put("api/app_levels/put", """{"level_number":2,"App_appID":"tasks"}""");
            program.Put("api/app_tasks/put", """{"task":1,"App_Level_level_number":1,"App_appID":"tasks"}""");
            program.Put("api/app_tasks/put", """{"task":2,"App_Level_level_number":1,"App_appID":"tasks"}""");
            program.Put("api/app_tasks/put", """{"task":1,"App_Level_level_number":2,"App_appID":"tasks"}""");
            string level1 = """{"task":1,"App_Level_level_number":1,"App_appID":"tasks"},{"task":2,"App_Level_level_number":1,"App_appID":"tasks"}""";
            string all = level1 + """,{"task":1,"App_Level_level_number":2,"App_appID":"tasks"}""";
            Assert.Contains(all, program.Get("api/app_tasks"));
            Assert.Equal("[" + all + "]", program.Get("api/app_tasks/tasks"));
            Assert.Equal("[" + level1 + "]", program.Get("api/app_tasks/tasks/1"));
            Assert.Equal("""{"task":2,"App_Level_level_number":1,"App_appID":"tasks"}""", program.Get("api/app_tasks/tasks/1/2"));
        }

        [Fact]
        public void WhatItRestsOnMustExistAndIdsStayUnique()
        {
            program.Put("api/app_levels/put", """{"level_number":1,"App_appID":"no_such_app"}""");
            Assert.Equal("[]", program.Get("api/app_levels/no_such_app"));

            program.Put("api/apps/put", """{"appID":"lonely","name":"Lonely"}""");
            program.Put("api/app_tasks/put", """{"task":1,"App_Level_level_number":1,"App_appID":"lonely"}""");
            Assert.Equal("[]", program.Get("api/app_tasks/lonely"));

            Assert.Equal(500, program.Put("api/apps/put", """{"appID":"lonely","name":"Other"}"""));
            Assert.Equal("""{"appID":"lonely","name":"Lonely"}""", program.Get("api/apps/lonely"));
        }
    }
}
