namespace dyscalculia_api_f4.Models
{
    public class App
    {
        public string appID { get; set; }
        public string name { get; set; }
    }
}
