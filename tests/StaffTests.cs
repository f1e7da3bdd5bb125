/*
 * Checks, against one shared running program, that experts, teachers and developers can each be
 * stored by a put request and read back as a full list, as a list of ids, and singly by id, by
 * comparing the response text.
 */
using Xunit;

namespace dyscalculia_api_f4.Tests
{
    /// <summary>
    /// xUnit gives every class in the "program" collection the same fixture instance and does not
    /// run them in parallel.
    /// </summary>
    [Collection("program")]
    public class StaffTests
    {
        readonly RunningProgram program;

        public StaffTests(RunningProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void ExpertsArePutAndRead()
        {
            program.Put("api/experts/put", """{"expertID":"expert1"}""");
            program.Put("api/experts/put", """{"expertID":"expert2"}""");
            // Contains rather than Equal lets other records surround these two, but the pair must
            // be adjacent and in put order.
            Assert.Contains("""{"expertID":"expert1"},{"expertID":"expert2"}""", program.Get("api/experts"));
            Assert.Contains("\"expert1\",\"expert2\"", program.Get("api/experts/ids"));
            // Exact match: the lookup must return only that record's JSON, with no extra fields.
            Assert.Equal("""{"expertID":"expert2"}""", program.Get("api/experts/expert2"));
        }

        [Fact]
        public void TeachersArePutAndRead()
        {
            // Only this test checks the put status; the other puts ignore what Put returns.
            Assert.Equal(200, program.Put("api/teachers/put", """{"teacherID":"teacher1"}"""));
            program.Put("api/teachers/put", """{"teacherID":"teacher2"}""");
            Assert.Contains("""{"teacherID":"teacher1"},{"teacherID":"teacher2"}""", program.Get("api/teachers"));
            Assert.Contains("\"teacher1\",\"teacher2\"", program.Get("api/teachers/ids"));
            Assert.Equal("""{"teacherID":"teacher2"}""", program.Get("api/teachers/teacher2"));
        }

        [Fact]
        public void DevelopersArePutAndRead()
        {
            program.Put("api/developers/put", """{"developerID":"developer1"}""");
            program.Put("api/developers/put", """{"developerID":"developer2"}""");
            Assert.Contains("""{"developerID":"developer1"},{"developerID":"developer2"}""", program.Get("api/developers"));
            Assert.Contains("\"developer1\",\"developer2\"", program.Get("api/developers/ids"));
            Assert.Equal("""{"developerID":"developer2"}""", program.Get("api/developers/developer2"));
        }
    }
}
