/*
 * Runs the site as a separate process and exercises its pages over HTTP. Site, shared by the test
 * class, copies src to a temporary folder, starts it on a free port and waits until Reembolso.aspx
 * answers. Its Sql method runs sqlite3 on the copy's database. Each test's constructor rebuilds
 * that database and loads the list page. Ler, Postar and Clicar keep html and url as the last page
 * received, so every post goes to the page last reached with that page's form values.
 */
using System.Diagnostics;
using System.Net.Sockets;
using System.Net;
using System.Text.RegularExpressions;

namespace Sigee.Tests
{
    // Starts the site with run.sh on a copy of src/ and a free port, so that the tests have their own
    // database, and stops it afterwards.
    public class Site : IDisposable
    {
        /// <summary>
        /// Five levels up from the build folder,
        /// tests/Sigee.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;, is the repository root.
        /// </summary>
        public static readonly string Raiz = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        public readonly string Pasta = Path.Combine(Path.GetTempPath(), "sigee-" + Guid.NewGuid().ToString("N"));
        public readonly HttpClient Http = new HttpClient();
        private readonly Process servidor;

        public Site()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // server can take it.
            TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            Http.BaseAddress = new Uri($"http://127.0.0.1:{porta}/");
            // $0 is Pasta; the copy loses its database file before start, and exec replaces bash
            // with run.sh.
            ProcessStartInfo inicio = new ProcessStartInfo("bash", ["-c", "cp -r src \"$0\" && rm -f \"$0\"/App_Data/sigee.db && exec ./run.sh \"$0\"", Pasta]);
            inicio.WorkingDirectory = Raiz;
            inicio.Environment["PORT"] = porta.ToString();
            servidor = Process.Start(inicio);
            // Polls once a second for up to three minutes; a failed request counts like a
            // non-success status.
            for (DateTime limite = DateTime.Now.AddMinutes(3); !Http.GetAsync("Reembolso.aspx").ContinueWith(r => r.IsCompletedSuccessfully && r.Result.IsSuccessStatusCode).Result; Thread.Sleep(1000))
            {
                Assert.True(DateTime.Now < limite && !servidor.HasExited, "The site did not start.");
            }
        }

        public string Sql(string comando)
        {
            // The command goes as one argument to sqlite3; result rows come back separated by
            // newlines.
            Process sqlite = Process.Start(new ProcessStartInfo("sqlite3", [Path.Combine(Pasta, "App_Data/sigee.db"), comando]) { RedirectStandardOutput = true });
            return sqlite.StandardOutput.ReadToEnd().Trim();
        }

        public void Dispose()
        {
            // Kill(true) also ends the child processes, and the wait comes before deleting the
            // folder they used.
            servidor.Kill(true);
            servidor.WaitForExit();
            Directory.Delete(Pasta, true);
        }
    }

    // Drives the pages as a browser does; each test starts from the rows of src/App_Data/sigee.sql.
    public class ReembolsoTests : IClassFixture<Site>
    {
        /// <summary>
        /// Name prefix that the form gives controls placed in cphConteudoPrincipal.
        /// </summary>
        private const string P = "ctl00$cphConteudoPrincipal$";
        private readonly Site site;
        private string html = "";
        private Uri url = new Uri("Reembolso.aspx", UriKind.Relative);

        public ReembolsoTests(Site site)
        {
            this.site = site;
            // xUnit builds a new instance for each test, so every test starts from the rows of
            // sigee.sql again.
            File.Delete(Path.Combine(site.Pasta, "App_Data/sigee.db"));
            site.Sql(".read " + Path.Combine(Site.Raiz, "src/App_Data/sigee.sql"));
            Ler(site.Http.GetAsync(url).Result);
        }

        private void Ler(HttpResponseMessage resposta)
        {
            html = resposta.Content.ReadAsStringAsync().Result;
            Assert.True(resposta.IsSuccessStatusCode, html);
            // After a redirect this is the final address, so posts go to the page reached, such as
            // CadastroReembolso.aspx after Incluir.
            url = resposta.RequestMessage.RequestUri;
        }

        // Sends the form's hidden inputs, text boxes and ticked checkboxes, and the given fields.
        private void Postar(params string[] campos)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input [^>]*>"))
            {
                string tipo = Atributo(input.Value, "type"), valor = Atributo(input.Value, "value");
                // As a browser does, unticked checkboxes and buttons are left out, so only the
                // button named by the caller counts as clicked.
                if (tipo == "hidden" || tipo == "text" || input.Value.Contains("checked"))
                {
                    // A text box without value sends an empty string and a ticked box without
                    // value sends "on".
                    form[Atributo(input.Value, "name")] = WebUtility.HtmlDecode(valor ?? (tipo == "text" ? "" : "on"));
                }
            }
            for (int i = 0; i < campos.Length; i += 2)
            {
                // Fields come in name, value pairs and replace the scraped value of the same name.
                form[campos[i]] = campos[i + 1];
            }
            Ler(site.Http.PostAsync(url, new FormUrlEncodedContent(form)).Result);
        }

        private static string Atributo(string tag, string nome)
        {
            Match valor = Regex.Match(tag, " " + nome + "=\"([^\"]*)\"");
            return valor.Success ? valor.Groups[1].Value : null;
        }

        private void Clicar(string id, int linha)
        {
            // linha is zero-based among every input whose name ends in $id, so 1 picks the second
            // row's button.
            string nome = Regex.Matches(html, "name=\"([^\"]+\\$" + id + ")\"")[linha].Groups[1].Value;
            // Image buttons post the click point as name.x and name.y.
            Postar(nome + ".x", "1", nome + ".y", "1");
        }

        private void Pesquisar(string palavraChave)
        {
            Postar(P + "txtPesquisar", palavraChave, P + "btnPesquisar", "Pesquisar");
        }

        private void Paginar(int pagina)
        {
            // Mimics the grid's pager link; the argument Page$2 is one-based and shows the second
            // page.
            Postar("__EVENTTARGET", P + "grdReembolsos", "__EVENTARGUMENT", "Page$" + pagina);
        }

        private string Texto()
        {
            return Regex.Replace(Regex.Replace(html, "<[^>]+>", " "), "\\s+", " ");
        }

        private IEnumerable<string> Codigos()
        {
            return Regex.Matches(html, "<td>(\\d+)</td>").Select(codigo => codigo.Groups[1].Value);
        }

        private static IEnumerable<string> Codigos(int de, int ate, params int[] exceto)
        {
            // Codigos(1, 26, 2) gives 1 and 3 to 26.
            return Enumerable.Range(de, ate - de + 1).Except(exceto).Select(codigo => codigo.ToString());
        }

        // Two pages: reembolsos 4 to 33, of Ana Souza.
        private void InserirReembolsos()
        {
            // With the 3 rows of sigee.sql that makes 33, and the tests expect 25 per page, so
            // page 2 holds 26 to 33.
            site.Sql("WITH RECURSIVE n(i) AS (SELECT 4 UNION ALL SELECT i + 1 FROM n WHERE i < 33) " +
                "INSERT INTO ReembolsoDespesa SELECT i, 1, 2, i, '2026-12-01 10:00:00', 0, 0 FROM n");
            Ler(site.Http.GetAsync(url).Result);
        }

        [Fact]
        public void ListaOsReembolsos()
        {
            Assert.Contains(" 1 Ana Souza Alimentação R$ 45,50 03/11/2026 Sim Autorizado 2 Bruno Lima Transporte R$ 120,00 " +
                "10/11/2026 Não Autorizado 3 Carla Mendes Hospedagem R$ 380,90 21/11/2026 Não Não Autorizado ", Texto());
            Assert.DoesNotContain(">Status<", html);
        }

        [Fact]
        public void PesquisaPorFuncionarioOuDespesa()
        {
            // "an" is in Ana Souza, a funcionário, and in Transporte, a despesa.
            Pesquisar("an");
            Assert.Equal(["1", "2"], Codigos());
            Assert.DoesNotContain("Nenhum reembolso encontrado.", html);
            Pesquisar("xyz");
            Assert.Empty(Codigos());
            Assert.Contains("Nenhum reembolso encontrado.", html);
        }

        [Fact]
        public void PaginaDentroDaPesquisa()
        {
            InserirReembolsos();
            Assert.Equal(Codigos(1, 25), Codigos());
            Paginar(2);
            Assert.Equal(Codigos(26, 33), Codigos());
            Pesquisar("ana");
            Paginar(2);
            // "ana" matches 1 and 4 to 33; the first 25 are 1 and 4 to 27, so page 2 holds 28 to
            // 33.
            Assert.Equal(Codigos(28, 33), Codigos());
        }

        [Fact]
        public void ExcluiALinhaClicada()
        {
            InserirReembolsos();
            // Row 1 of page 1 is code 2; deleting it pulls 26 onto page 1.
            Clicar("imgDeletar", 1);
            Assert.Contains("Reembolso excluído.", html);
            Assert.Equal(Codigos(1, 26, 2), Codigos());
            Paginar(2);
            // Page 2 now starts at 27, so row 1 is code 28.
            Clicar("imgDeletar", 1);
            Assert.Equal(Codigos(27, 33, 28), Codigos());
            Assert.Equal(Codigos(1, 33, 2, 28), site.Sql("SELECT CodReembolsoDespesa FROM ReembolsoDespesa").Split('\n'));
        }

        [Fact]
        public void IncluiUmReembolso()
        {
            Postar(P + "btnIncluir", "Incluir");
            Assert.EndsWith("/CadastroReembolso.aspx", url.ToString());
            Postar(P + "btnSalvar", "Salvar");
            Assert.Contains("Informe o valor da despesa", html);
            // An empty value fails parsing, so nothing is saved.
            Assert.Equal("3", site.Sql("SELECT COUNT(*) FROM ReembolsoDespesa"));
            Postar(P + "ddlFuncionario", "3", P + "ddlTipoDespesa", "1", P + "txtValorDespesa", "12,5", P + "chkPago", "on", P + "btnSalvar", "Salvar");
            Assert.Contains($" 4 Carla Mendes Alimentação R$ 12,50 {DateTime.Now:dd/MM/yyyy} Sim Não Autorizado ", Texto());
        }

        [Fact]
        public void AlteraUmReembolso()
        {
            Clicar("btnAlterar", 1);
            Assert.EndsWith("/CadastroReembolso.aspx?cod=2", url.ToString());
            Assert.Contains("selected=\"selected\" value=\"2\">Bruno Lima", html);
            Assert.Contains("value=\"120,00\"", html);
            // Only the value changes; the date stays 10/11/2026 because the update does not write
            // it.
            Postar(P + "txtValorDespesa", "99,9", P + "btnSalvar", "Salvar");
            Assert.Contains(" 2 Bruno Lima Transporte R$ 99,90 10/11/2026 Não Autorizado 3 ", Texto());
        }
    }
}
