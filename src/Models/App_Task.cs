namespace dyscalculia_api_f4.Models
{
    public class App_Task
    {
        public int task { get; set; }
        public int App_Level_level_number { get; set; }
        public string App_appID { get; set; }
    }
}
