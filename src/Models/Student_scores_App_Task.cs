namespace dyscalculia_api_f4.Models
{
    public class Student_scores_App_Task
    {
        public string Student_name { get; set; }
        public string Student_number { get; set; }
        public string App_appID { get; set; }
        public int App_Level_level_number { get; set; }
        public int App_Task_task { get; set; }
        public string score_date { get; set; }
        public int task_score { get; set; }
        public int task_time { get; set; }
    }
}
