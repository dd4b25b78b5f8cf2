using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Beldator.Tests
{
    /// <summary>
    /// The phone: the host started as a user starts it, with its own data folder, worked through
    /// its commands; each command answers the screen that the app shows once it is idle.
    /// </summary>
    sealed class Celular : IDisposable
    {
        public const string Jogador = "jogador-teste";

        readonly Process _processo;
        readonly BlockingCollection<string> _saida = new BlockingCollection<string>();
        readonly StringBuilder _registro = new StringBuilder();
        readonly bool _apagarPasta;

        /// <summary>A data folder with a known player id and the seed database, changed as the test needs.</summary>
        public static string NovaPasta(Action<JObject> banco = null)
        {
            var pasta = Directory.CreateTempSubdirectory("beldator-").FullName;
            File.WriteAllText(Path.Combine(pasta, "settings.json"), new JObject { ["OneSignalPlayerId"] = Jogador }.ToString());
            var semente = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "firebase.json")));
            banco?.Invoke(semente);
            File.WriteAllText(Path.Combine(pasta, "firebase.json"), semente.ToString());
            return pasta;
        }

        /// <summary>The time zone whose clock shows this hour now.</summary>
        public static string FusoComHora(int hora)
        {
            var agora = DateTime.UtcNow;
            if (agora.Minute == 59 && agora.Second >= 40)
                Thread.Sleep(TimeSpan.FromSeconds(61 - agora.Second));
            var desvio = hora - DateTime.UtcNow.Hour;
            if (desvio > 14) desvio -= 24;
            if (desvio < -12) desvio += 24;
            return desvio == 0 ? "Etc/GMT" : $"Etc/GMT{(desvio > 0 ? "-" : "+")}{Math.Abs(desvio)}";
        }

        /// <summary>Starts the app at this hour, with the host's device settings ("network off" ...).</summary>
        public Celular(string pasta = null, int hora = 12, string ajustes = "")
        {
            _apagarPasta = pasta == null;
            Pasta = pasta ?? NovaPasta();
            var inicio = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardInputEncoding = new UTF8Encoding(false),
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false
            };
            inicio.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Beldator.Host.dll"));
            foreach (var parte in ajustes.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                inicio.ArgumentList.Add(parte);
            inicio.Environment["BELDATOR_DATA"] = Pasta;
            inicio.Environment["TZ"] = FusoComHora(hora);
            inicio.Environment["LC_ALL"] = "C.UTF-8";
            _processo = Process.Start(inicio);
            _processo.ErrorDataReceived += (s, e) => { lock (_registro) _registro.AppendLine(e.Data); };
            _processo.BeginErrorReadLine();
            new Thread(() =>
            {
                string linha;
                while ((linha = _processo.StandardOutput.ReadLine()) != null)
                    _saida.Add(linha);
                _saida.CompleteAdding();
            }) { IsBackground = true }.Start();
            Tela = LerTela();
        }

        public string Pasta { get; }

        public string Tela { get; private set; }

        /// <summary>What the app wrote to standard error: AppCenter's events and errors.</summary>
        public string Registro
        {
            get { lock (_registro) return _registro.ToString(); }
        }

        public JObject Banco => JObject.Parse(File.ReadAllText(Path.Combine(Pasta, "firebase.json")));

        /// <summary>The entries stored under a path of the database, as OnceAsync reads them.</summary>
        public JToken[] Entradas(string caminho)
        {
            JToken no = Banco;
            foreach (var parte in caminho.Split('/'))
                no = no?[parte];
            return (no as JObject)?.Properties().Select(p => p.Value).ToArray() ?? new JToken[0];
        }

        string LerTela()
        {
            var tela = new StringBuilder();
            while (_saida.TryTake(out var linha, TimeSpan.FromSeconds(60)))
            {
                if (linha == "-----")
                    return tela.ToString();
                if (!linha.StartsWith("> "))
                    tela.AppendLine(linha);
            }
            throw new TimeoutException("A tela não chegou:\n" + tela + Registro);
        }

        public string Fazer(string comando)
        {
            _processo.StandardInput.WriteLine(comando);
            return Tela = LerTela();
        }

        /// <summary>
        /// Lets the app run until the screen holds this text and no progress covers it, for work
        /// the host's idle check does not see (a poll, a task between device calls), within a
        /// generous limit.
        /// </summary>
        public string Esperar(string texto, int segundos = 60)
        {
            var limite = DateTime.UtcNow.AddSeconds(segundos);
            while ((!Tela.Contains(texto) || Tela.Contains("-- progresso:")) && DateTime.UtcNow < limite)
                Fazer("wait 0.5");
            return Tela;
        }

        /// <summary>
        /// Taps a photo tile and waits for its page's address, which the page looks up in the
        /// background (at the host's default position).
        /// </summary>
        public string AbrirFotos(string bloco)
        {
            Fazer("tap " + bloco);
            return Esperar("Entrega: Avenida Paulista, 1578");
        }

        /// <summary>
        /// Taps with the network off and answers the alert, which leaves no progress over the
        /// page; then the network is back. Answers the screen with the alert.
        /// </summary>
        public string TocarSemRede(string texto, string resposta)
        {
            Fazer("network off");
            var tela = Fazer("tap " + texto);
            Assert.DoesNotContain("-- progresso", Fazer("answer " + resposta));
            Fazer("network on");
            return tela;
        }

        /// <summary>Plays a drugstore or a person: changes the database file while the app runs.</summary>
        public void Gravar(Action<JObject> mudanca)
        {
            var banco = Banco;
            mudanca(banco);
            var arquivo = Path.Combine(Pasta, "firebase.json");
            File.WriteAllText(arquivo + ".tmp", banco.ToString());
            File.Move(arquivo + ".tmp", arquivo, true);
        }

        /// <summary>A quote placed under Pedidos/&lt;player id&gt; as a drugstore places it.</summary>
        public static void Orcamento(JObject banco, string chave, string drogaria = "Drogaria Paulista", string jogador = Jogador)
        {
            var pedidos = (JObject)(banco["Pedidos"] ??= new JObject());
            var doJogador = (JObject)(pedidos[jogador] ??= new JObject());
            doJogador[chave] = JObject.FromObject(new
            {
                NomeTitulo = drogaria,
                TempoEntrega = "30 a 40 min",
                Nota = "4.8",
                FotoString = "",
                SubTotal = "27.80",
                Frete = "5.00",
                QuantidadeItems = 3,
                DrogariaKey = "drogaria-paulista",
                DataCriacao = new DateTime(2026, 12, 1, 10, 0, 0),
                ListaRemedios = new[]
                {
                    new { NomeRemedio = "Dipirona", Preco = "8.90", Quantidade = 2 },
                    new { NomeRemedio = "Dorflex", Preco = "10.00", Quantidade = 1 }
                }
            });
        }

        public void Dispose()
        {
            try
            {
                _processo.StandardInput.WriteLine("quit");
                if (!_processo.WaitForExit(10000))
                    _processo.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            if (_apagarPasta)
                Directory.Delete(Pasta, true);
        }
    }
}
