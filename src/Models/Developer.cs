namespace dyscalculia_api_f4.Models
{
    public class Developer
    {
        public string developerID { get; set; }
    }
}
