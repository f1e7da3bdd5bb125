/*
 * Maps each Web API URL to a fixed controller and action, one route per endpoint. Route
 * placeholders pass their values to the action's parameters of the same name, and the templates
 * carry no verb constraint. Routes are tried in registration order, and the first template that
 * fits wins. For that reason, each resource registers its literal paths such as put and ids before
 * the placeholder route with the same number of segments.
 */
using System.Web.Http;

namespace dyscalculia_api_f4
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            // Regras de redireccionamento Web API
            config.Routes.MapHttpRoute(
                name: "AllApp_Levels",
                routeTemplate: "api/app_levels",
                defaults: new { controller = "App_Levels", action = "GetAllApp_Levels" }
            );

            // Must precede the {app} route below; otherwise "api/app_levels/put" would be read as
            // app ID "put" and sent to GetAllLevelsFromApp.
            config.Routes.MapHttpRoute(
                name: "PutApp_Level",
                routeTemplate: "api/app_levels/put",
                defaults: new { controller = "App_Levels", action = "PutApp_Level" }
            );

            // api/app_levels/A1 calls GetAllLevelsFromApp with app set to "A1".
            config.Routes.MapHttpRoute(
                name: "AllLevelsFromApp",
                routeTemplate: "api/app_levels/{app}",
                defaults: new { controller = "App_Levels", action = "GetAllLevelsFromApp" }
            );

            // Two segments bind app and level as strings, so api/app_levels/A1/3 gives app "A1"
            // and level "3".
            config.Routes.MapHttpRoute(
                name: "GetLevel",
                routeTemplate: "api/app_levels/{app}/{level}",
                defaults: new { controller = "App_Levels", action = "GetLevel" }
            );

            config.Routes.MapHttpRoute(
                name: "AllAppTasks",
                routeTemplate: "api/app_tasks",
                defaults: new { controller = "App_Tasks", action = "GetAllAppTasks" }
            );

            // The same ordering rule as the level put route applies: it is registered before
            // {app}, so put is not taken as an app ID.
            config.Routes.MapHttpRoute(
                name: "PutApp_Task",
                routeTemplate: "api/app_tasks/put",
                defaults: new { controller = "App_Tasks", action = "PutApp_Task" }
            );

            config.Routes.MapHttpRoute(
                name: "AllTasksFromApp",
                routeTemplate: "api/app_tasks/{app}",
                defaults: new { controller = "App_Tasks", action = "GetAllTasksFromApp" }
            );

            // Segment count separates the three task reads: one placeholder lists an app's tasks,
            // two list a level's tasks, and three fetch a single task.
            config.Routes.MapHttpRoute(
                name: "AllTasksFromAppLevel",
                routeTemplate: "api/app_tasks/{app}/{level}",
                defaults: new { controller = "App_Tasks", action = "GetAllTasksFromAppLevel" }
            );

            config.Routes.MapHttpRoute(
                name: "Task",
                routeTemplate: "api/app_tasks/{app}/{level}/{task}",
                defaults: new { controller = "App_Tasks", action = "GetTask" }
            );

            config.Routes.MapHttpRoute(
                name: "AllApps",
                routeTemplate: "api/apps",
                defaults: new { controller = "Apps", action = "GetAllApps" }
            );

            // ids and put come before {id}, so api/apps/ids lists the IDs rather than looking up
            // an app called "ids".
            config.Routes.MapHttpRoute(
                name: "GetAllAppIds",
                routeTemplate: "api/apps/ids",
                defaults: new { controller = "Apps", action = "GetAllIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutApp",
                routeTemplate: "api/apps/put",
                defaults: new { controller = "Apps", action = "PutApp" }
            );

            // The placeholder is named id to match GetApp's parameter; binding is by name, so
            // renaming either side breaks the lookup.
            config.Routes.MapHttpRoute(
               name: "GetAppByID",
               routeTemplate: "api/apps/{id}",
               defaults: new { controller = "Apps", action = "GetApp" }
            );

            // The classes, developers, experts and teachers routes follow the same four-route
            // order as apps: full list, ids, put, then lookup by {id}.
            config.Routes.MapHttpRoute(
                name: "AllClasses",
                routeTemplate: "api/classes",
                defaults: new { controller = "Classes", action = "GetAllClasses" }
            );

            config.Routes.MapHttpRoute(
                name: "GetAllClassesIds",
                routeTemplate: "api/classes/ids",
                defaults: new { controller = "Classes", action = "GetAllIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutClass",
                routeTemplate: "api/classes/put",
                defaults: new { controller = "Classes", action = "PutClass" }
            );

            config.Routes.MapHttpRoute(
               name: "GetClass",
               routeTemplate: "api/classes/{id}",
               defaults: new { controller = "Classes", action = "GetClass" }
            );

            config.Routes.MapHttpRoute(
                name: "AllDevelopers",
                routeTemplate: "api/developers",
                defaults: new { controller = "Developers", action = "GetAllDevelopers" }
            );

            config.Routes.MapHttpRoute(
                name: "GetAllDeveloperIds",
                routeTemplate: "api/developers/ids",
                defaults: new { controller = "Developers", action = "GetAllIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutDeveloper",
                routeTemplate: "api/developers/put",
                defaults: new { controller = "Developers", action = "PutDeveloper" }
            );

            config.Routes.MapHttpRoute(
               name: "GetDeveloper",
               routeTemplate: "api/developers/{id}",
               defaults: new { controller = "Developers", action = "GetDeveloper" }
            );

            config.Routes.MapHttpRoute(
                name: "AllExperts",
                routeTemplate: "api/experts",
                defaults: new { controller = "Experts", action = "GetAllExperts" }
            );

            config.Routes.MapHttpRoute(
                name: "GetAllExpertIds",
                routeTemplate: "api/experts/ids",
                defaults: new { controller = "Experts", action = "GetAllIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutExpert",
                routeTemplate: "api/experts/put",
                defaults: new { controller = "Experts", action = "PutExpert" }
            );

            config.Routes.MapHttpRoute(
               name: "GetExpert",
               routeTemplate: "api/experts/{id}",
               defaults: new { controller = "Experts", action = "GetExpert" }
            );

            // The level score routes use student, app and level-number placeholders, whose names
            // must match the parameters of the Student_scores_App_Levels actions.
            config.Routes.MapHttpRoute(
                name: "AllLevelScores",
                routeTemplate: "api/score_levels",
                defaults: new { controller = "Student_scores_App_Levels", action = "GetAllLevelScores" }
            );

            // Registered ahead of the one-segment student route, so api/score_levels/put is not
            // read as student ID "put".
            config.Routes.MapHttpRoute(
               name: "PutScoreLevel",
               routeTemplate: "api/score_levels/put",
               defaults: new { controller = "Student_scores_App_Levels", action = "PutScoreLevel" }
            );

            // The three placeholder routes differ only in segment count, so their order among
            // themselves does not change which one matches.
            config.Routes.MapHttpRoute(
               name: "LevelScoresStudent",
               routeTemplate: "api/score_levels/{id_student}/{id_app}/{nro_nivel}",
               defaults: new { controller = "Student_scores_App_Levels", action = "GetLevelScoresStudent" }
            );

            config.Routes.MapHttpRoute(
               name: "AppAllLevelScoresStudent",
               routeTemplate: "api/score_levels/{id_student}/{id_app}",
               defaults: new { controller = "Student_scores_App_Levels", action = "GetAppAllLevelScoresStudent" }
            );

            config.Routes.MapHttpRoute(
               name: "AllLevelScoresStudent",
               routeTemplate: "api/score_levels/{id_student}",
               defaults: new { controller = "Student_scores_App_Levels", action = "GetAllLevelScoresStudent" }
            );

            config.Routes.MapHttpRoute(
                name: "AllTasksScores",
                routeTemplate: "api/score_tasks",
                defaults: new { controller = "Student_scores_App_Tasks", action = "GetAllTasksScores" }
            );

            config.Routes.MapHttpRoute(
               name: "PutScoreTask",
               routeTemplate: "api/score_tasks/put",
               defaults: new { controller = "Student_scores_App_Tasks", action = "PutScoreTask" }
            );

            // Four placeholders map to GetTaskScoresStudent. With three, two or one segment, the
            // request goes to the level, app or student-wide action below.
            config.Routes.MapHttpRoute(
               name: "TaskScoresStudent",
               routeTemplate: "api/score_tasks/{id_student}/{id_app}/{nro_nivel}/{nro_tarefa}",
               defaults: new { controller = "Student_scores_App_Tasks", action = "GetTaskScoresStudent" }
            );

            // The route name differs from LevelScoresStudent above because route names must be
            // unique in the table, even when action names repeat across controllers.
            config.Routes.MapHttpRoute(
               name: "TLevelScoresStudent",
               routeTemplate: "api/score_tasks/{id_student}/{id_app}/{nro_nivel}",
               defaults: new { controller = "Student_scores_App_Tasks", action = "GetLevelScoresStudent" }
            );

            config.Routes.MapHttpRoute(
               name: "AppAllTaskScoresStudent",
               routeTemplate: "api/score_tasks/{id_student}/{id_app}",
               defaults: new { controller = "Student_scores_App_Tasks", action = "GetAppAllTaskScoresStudent" }
            );

            config.Routes.MapHttpRoute(
               name: "AllTaskScoresStudent",
               routeTemplate: "api/score_tasks/{id_student}",
               defaults: new { controller = "Student_scores_App_Tasks", action = "GetAllTaskScoresStudent" }
            );

            config.Routes.MapHttpRoute(
                name: "AllStudents",
                routeTemplate: "api/students",
                defaults: new { controller = "Students", action = "GetAllStudents" }
            );

            // This route maps to GetAllStudentIds, not to GetAllIds as the other ID routes do, and
            // the action name here must match the Students controller.
            config.Routes.MapHttpRoute(
                name: "AllStudentIDs",
                routeTemplate: "api/students/ids",
                defaults: new { controller = "Students", action = "GetAllStudentIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutStudent",
                routeTemplate: "api/students/put",
                defaults: new { controller = "Students", action = "PutStudent" }
            );

            // The literal student paths above win first, and any other single segment, such as
            // api/students/7, becomes id "7" for GetStudentByID.
            config.Routes.MapHttpRoute(
               name: "StudentByID",
               routeTemplate: "api/students/{id}",
               defaults: new { controller = "Students", action = "GetStudentByID" }
            );

            config.Routes.MapHttpRoute(
                name: "AllTeachers",
                routeTemplate: "api/teachers",
                defaults: new { controller = "Teachers", action = "GetAllTeachers" }
            );

            config.Routes.MapHttpRoute(
                name: "GetAllTeacherIds",
                routeTemplate: "api/teachers/ids",
                defaults: new { controller = "Teachers", action = "GetAllIds" }
            );

            config.Routes.MapHttpRoute(
                name: "PutTeacher",
                routeTemplate: "api/teachers/put",
                defaults: new { controller = "Teachers", action = "PutTeacher" }
            );

            // This is the last route in the table; a URL under api that fits none of these
            // templates is not handled by these routes.
            config.Routes.MapHttpRoute(
               name: "GetTeacher",
               routeTemplate: "api/teachers/{id}",
               defaults: new { controller = "Teachers", action = "GetTeacher" }
            );
        }
    }
}
