using System.Diagnostics;
using System.Text;
using Xunit;

namespace dyscalculia_api_f4.Tests
{
    // Starts the program as its start command does, on a fresh database, and stops it at the end.
    public sealed class RunningProgram : IDisposable
    {
        public readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        readonly string database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        readonly Process start;

        public RunningProgram()
        {
            string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
            var info = new ProcessStartInfo("bash", Path.Combine(root, "stubs/start.sh"));
            info.Environment["ALUNOS_DB"] = database;
            start = Process.Start(info);
            var until = DateTime.Now.AddMinutes(3);
            while (!Answers())
            {
                if (start.HasExited || DateTime.Now > until)
                    throw new InvalidOperationException("the program did not start");
                Thread.Sleep(1000);
            }
        }

        public string Get(string path)
        {
            var response = Http.GetAsync(path).Result;
            Assert.Equal(200, (int)response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public int Put(string path, string json)
        {
            var body = new StringContent(json, Encoding.UTF8, "application/json");
            return (int)Http.PutAsync(path, body).Result.StatusCode;
        }

        bool Answers()
        {
            try
            {
                return Http.GetAsync("").Result.IsSuccessStatusCode;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            start.Kill(true);
            start.WaitForExit();
            File.Delete(database);
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<RunningProgram> { }
}
