namespace dyscalculia_api_f4.Models
{
    public class Student
    {
        public string name { get; set; }
        public string number { get; set; }
        public int age { get; set; }
        public string gender { get; set; }
        public string Class_classID { get; set; }
    }
}
