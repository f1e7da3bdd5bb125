namespace dyscalculia_api_f4.Models
{
    public class Class
    {
        public string classID { get; set; }
        public int scholarship_level { get; set; }
        public string Teacher_teacherID { get; set; }
        public string Expert_expertID { get; set; }
    }
}
