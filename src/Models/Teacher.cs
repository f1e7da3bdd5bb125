namespace dyscalculia_api_f4.Models
{
    public class Teacher
    {
        public string teacherID { get; set; }
    }
}
