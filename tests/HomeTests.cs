using Xunit;

namespace dyscalculia_api_f4.Tests
{
    [Collection("program")]
    public class HomeTests
    {
        readonly HttpClient http;

        public HomeTests(RunningProgram program)
        {
            http = program.Http;
        }

        [Fact]
        public async Task HomePageAnswers()
        {
            var response = await http.GetAsync("");
            Assert.Equal(200, (int)response.StatusCode);
            Assert.Contains("<h1>Dyscalculia API</h1>", await response.Content.ReadAsStringAsync());
        }
    }
}
