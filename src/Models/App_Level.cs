namespace dyscalculia_api_f4.Models
{
    public class App_Level
    {
        public int level_number { get; set; }
        public string App_appID { get; set; }
    }
}
