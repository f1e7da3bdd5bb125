namespace dyscalculia_api_f4.Models
{
    public class Expert
    {
        public string expertID { get; set; }
    }
}
