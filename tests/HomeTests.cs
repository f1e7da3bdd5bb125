using Xunit;

namespace dyscalculia_api_f4.Tests
{
    [Collection("program")]
    public class HomeTests
    {
        readonly RunningProgram program;

        public HomeTests(RunningProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void HomePageAnswers()
        {
            Assert.Contains("<h1>Dyscalculia API</h1>", program.Get(""));
        }
    }
}
