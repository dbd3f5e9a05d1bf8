/*
 * Integration tests run Shorty.EncurtarURL against a local shortener server. xUnit creates one
 * Encurtador before this class's tests: it launches stubs/shortener.cs on a free loopback port,
 * sets SHORTY_ENDPOINT to its shorten route and waits until it answers. Dispose then kills the
 * server's process tree.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace IxraRen.Tests
{
    // Inicia o stand-in de stubs/ numa porta livre e aponta o Shorty para ele antes do primeiro uso.
    public class Encurtador : IDisposable
    {
        private readonly Process _processo;

        public Encurtador()
        {
            // Port 0 makes the OS pick a free port, which is released so the server can bind it.
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            string endereco = "http://127.0.0.1:" + ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();

            _processo = Process.Start("dotnet", $"run \"{AppContext.BaseDirectory}../../../../stubs/shortener.cs\" -- --urls {endereco}");
            Environment.SetEnvironmentVariable("SHORTY_ENDPOINT", endereco + "/functions/v1/shorten");

            // Any response, even 404, ends the wait; connection failures retry every 500 ms, up to
            // 240 times, then propagate.
            using (var http = new HttpClient())
                for (int i = 0; ; i++)
                    try { http.GetAsync(endereco).Wait(); return; }
                    catch when (i < 240) { System.Threading.Thread.Sleep(500); }
        }

        public void Dispose() => _processo.Kill(true);
    }

    public class ShortyTests : IClassFixture<Encurtador>
    {
        [Fact]
        public async Task EncurtaDuasUrlsERedirecionaParaAOriginal()
        {
            string primeira = await Shorty.EncurtarURL("  https://example.com/a?b=1  ");
            string segunda = await Shorty.EncurtarURL("https://example.org/");
            Assert.NotEqual(primeira, segunda);

            // Redirects are off, so the 302 Location header can be compared with the trimmed
            // original.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                Assert.Equal("https://example.com/a?b=1", (await http.GetAsync(primeira)).Headers.Location.OriginalString);
        }

        [Fact]
        public async Task UrlEmBrancoLancaArgumentException()
        {
            await Assert.ThrowsAsync<ArgumentException>(() => Shorty.EncurtarURL("   "));
        }

        [Fact]
        public async Task UrlRecusadaTrazStatusECorpo()
        {
            var erro = await Assert.ThrowsAsync<Exception>(() => Shorty.EncurtarURL("ftp://example.com/arquivo"));
            // The server's 400 status and JSON body are expected in the message.
            Assert.StartsWith("Erro ao encurtar URL (400): {\"error\"", erro.Message);
        }
    }
}
