/*
 * Drives a simulated phone through sending a request with text commands, then checks the returned
 * screen text and the entries left in the phone's database. Each test builds its own phone in a
 * using block so it is disposed at the end. Some tests first seed an earlier quote through
 * NovaPasta. PedirOrcamentoDeUmaFoto is the shared first step, and each test then taps the final
 * send button under a different condition: drugstores in range, none in range, quotes already
 * pending, a drugstore answering, or a notification arriving.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Beldator.Tests
{
    /// <summary>Sending a request to the drugstores near the user, and waiting for their quotes.</summary>
    public class EnvioTests
    {
        /// <summary>
        /// Leaves the caller on the page that holds the final send button; the screens passed on
        /// the way are not checked here.
        /// </summary>
        static void PedirOrcamentoDeUmaFoto(Celular celular)
        {
            celular.AbrirFotos("Tirar foto da caixa");
            celular.Fazer("tap PEDIR ORÇAMENTOS");
        }

        [Fact]
        public void Enviar_PostaUmOrcamentoParaCadaDrogariaPerto()
        {
            using var celular = new Celular();
            PedirOrcamentoDeUmaFoto(celular);
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("tap CONCLUIR ORÇAMENTO"));

            // Each drugstore in range gets its own child keyed by its id, and the sorted key list
            // pins exactly two, so an extra or missing drugstore fails.
            var solicitados = (JObject)celular.Banco["OrcamentoSolicitado"];
            Assert.Equal(new[] { "drogaria-paulista", "farmacia-consolacao" }, solicitados.Properties().Select(p => p.Name).OrderBy(n => n));
            foreach (var drogaria in solicitados.Properties())
            {
                // Single requires exactly one posted request per drugstore, so a double send fails
                // here.
                var orcamento = celular.Entradas("OrcamentoSolicitado/" + drogaria.Name).Single();
                Assert.Equal(Celular.Jogador, (string)orcamento["PlayerID"]);
                Assert.StartsWith("Avenida Paulista, 1578", (string)orcamento["Localidade"]);
                var remedio = orcamento["ListaRemedios"].Single();
                Assert.Equal(1, (int)remedio["Quantidade"]);
                // The photo travels as a file URI, and resolving it to a local path checks that
                // the image was really saved to disk.
                Assert.True(File.Exists(new Uri((string)remedio["FotoString"]).LocalPath));
            }
        }

        [Fact]
        public void Enviar_SemDrogariaPerto_AvisaENadaGuarda()
        {
            using var celular = new Celular();
            PedirOrcamentoDeUmaFoto(celular);
            // Setting the radius to zero after the photo step and before the tap puts no drugstore
            // in range for the send only.
            celular.Gravar(banco => banco["Configs"]["-Configs1"]["Raio"] = 0);
            var tela = celular.Fazer("tap CONCLUIR ORÇAMENTO");
            Assert.StartsWith("== ConcluirOrcamentoPage", tela);
            Assert.Contains("Sem drogarias próximas", tela);
            // An empty database node and no storage folder show the send stops before writing or
            // uploading anything.
            Assert.Null(celular.Banco["OrcamentoSolicitado"]);
            Assert.False(Directory.Exists(Path.Combine(celular.Pasta, "storage")));
        }

        [Fact]
        public void Enviar_ComOrcamentosEmAndamento_VerOAnteriorOuEnviarEste()
        {
            // The seeded quote makes the send find a request in progress and ask which one to
            // open.
            using var celular = new Celular(Celular.NovaPasta(banco => Celular.Orcamento(banco, "-Orcamento1")));
            PedirOrcamentoDeUmaFoto(celular);
            Assert.Contains("Orcamentos em andamento", celular.Fazer("tap CONCLUIR ORÇAMENTO"));
            Assert.StartsWith("== ListaOrcamentosPage", celular.Fazer("answer Ver orçamento anterior"));
            // Choosing the earlier quote opens the list without posting the new request.
            Assert.Null(celular.Banco["OrcamentoSolicitado"]);

            celular.Fazer("back");
            celular.Fazer("tap CONCLUIR ORÇAMENTO");
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("answer Ver este orçamento"));
            // Sending this one clears the player's earlier quotes under Pedidos and posts to both
            // drugstores.
            Assert.Empty(celular.Entradas("Pedidos/" + Celular.Jogador));
            Assert.Equal(2, ((JObject)celular.Banco["OrcamentoSolicitado"]).Count);
        }

        [Fact]
        public void Aguardar_AbreOsOrcamentosQuandoUmaDrogariaResponde()
        {
            using var celular = new Celular();
            PedirOrcamentoDeUmaFoto(celular);
            celular.Fazer("tap CONCLUIR ORÇAMENTO");
            // With no reply yet, waiting six seconds keeps the page.
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("wait 6"));

            // The drugstore reads who asked from its request and answers under Pedidos/<player id>.
            void Responder() => celular.Gravar(banco => Celular.Orcamento(banco, "-Orcamento1", "Farmácia Consolação",
                (string)banco["OrcamentoSolicitado"]["farmacia-consolacao"].Values().Last()["PlayerID"]));

            // A waiting page that was left waits no more.
            celular.Fazer("back");
            Responder();
            Assert.StartsWith("== ConcluirOrcamentoPage", celular.Fazer("wait 6"));
            celular.Fazer("tap CONCLUIR ORÇAMENTO");
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("answer Ver este orçamento"));

            // Answering while the page waits moves it on its own; Esperar waits for that header,
            // not a fixed time.
            Responder();
            var tela = celular.Esperar("== ListaOrcamentosPage");
            Assert.StartsWith("== ListaOrcamentosPage", tela);
            Assert.Contains("#1 Farmácia Consolação", tela);
        }

        [Fact]
        public void Notificacao_AbreOsOrcamentos()
        {
            using var celular = new Celular(Celular.NovaPasta(banco => Celular.Orcamento(banco, "-Orcamento1")));
            // With a quote already stored, the notification opens the list straight from the
            // start.
            var tela = celular.Fazer("notify Novo orçamento");
            Assert.StartsWith("== ListaOrcamentosPage", tela);
            Assert.Contains("#1 Drogaria Paulista", tela);
        }
    }
}
