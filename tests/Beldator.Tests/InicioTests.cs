/*
 * Checks which page the app opens on start and what the home page offers. The start depends on the
 * hour, the network, the location setting and whether a user is registered. Phones are built with
 * an hour and a settings string applied at start, the first screen is read from Tela, and later
 * screens are driven with Fazer. Registration is run twice on one folder, so the second start
 * reads what the first saved. The no-connection page and the location page are exercised on their
 * own.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Beldator.Tests
{
    /// <summary>The start, the home screen, registration, no connection and location off.</summary>
    public class InicioTests
    {
        [Fact]
        public void Inicio_VaiAoFechadoSemConexaoLocalizacaoDesativadaOuInicio()
        {
            using (var celular = new Celular(hora: 21))
                Assert.StartsWith("== FechadoPage", celular.Tela);
            // Without network, the no-connection page wins at both hour 20 and hour 21, so the
            // connection is checked before the hour.
            using (var celular = new Celular(hora: 20, ajustes: "network off"))
                Assert.StartsWith("== SemConexaoPage", celular.Tela);
            using (var celular = new Celular(hora: 21, ajustes: "network off"))
                Assert.StartsWith("== SemConexaoPage", celular.Tela);
            // Location off is only tried at hour 20, where the home page would otherwise open.
            using (var celular = new Celular(hora: 20, ajustes: "location off"))
                Assert.StartsWith("== LocalizacaoDesativadaPage", celular.Tela);
            using (var celular = new Celular(hora: 20))
                Assert.StartsWith("== MainPage", celular.Tela);
        }

        [Fact]
        public void Inicio_GuardaOCatalogoEMostraPedidosEVersao()
        {
            using (var celular = new Celular())
            {
                Assert.StartsWith("== MainPage", celular.Tela);
                Assert.Contains("1.0.0", celular.Tela);
                // The orders button stays hidden while no quote is stored.
                Assert.DoesNotContain("VER MEUS PEDIDOS", celular.Tela);
                // At start, the catalog is written to settings.json in the phone's folder.
                Assert.Contains("Rivotril", File.ReadAllText(Path.Combine(celular.Pasta, "settings.json")));
            }
            // One seeded quote is enough to show the button and lead to the quote list.
            using (var celular = new Celular(Celular.NovaPasta(banco => Celular.Orcamento(banco, "-Orcamento1"))))
            {
                Assert.Contains("VER MEUS PEDIDOS", celular.Tela);
                Assert.StartsWith("== ListaOrcamentosPage", celular.Fazer("tap VER MEUS PEDIDOS"));
            }
        }

        [Fact]
        public void Blocos_AbremCadaListaOuSemConexao()
        {
            using var celular = new Celular();
            Assert.StartsWith("== ListaReceitasPage", celular.AbrirFotos("Tirar foto da minha receita"));
            celular.Fazer("back");
            Assert.StartsWith("== ListaRemediosPage", celular.AbrirFotos("Tirar foto da caixa"));
            celular.Fazer("back");
            Assert.StartsWith("== ListaDigitarRemediosPage", celular.Fazer("tap Digitar o nome"));
            celular.Fazer("back");
            // Turning the network off while on the home page sends the typing tile to the
            // no-connection page instead of its list.
            celular.Fazer("network off");
            Assert.StartsWith("== SemConexaoPage", celular.Fazer("tap Digitar o nome"));
        }

        [Fact]
        public void Cadastro_PedeNomeETelefoneGuardaOUsuarioELembraNaProximaVez()
        {
            // The folder is shared by both phones so the second start sees the saved user, and the
            // test deletes it itself at the end.
            var pasta = Celular.NovaPasta();
            // At this position both starts go to registration, not the home page.
            const string longe = "position -22.9 -47.06";
            using (var celular = new Celular(pasta, ajustes: longe))
            {
                Assert.StartsWith("== CadastroPage", celular.Tela);
                // Each missing field stops the tap with an alert that must be answered before
                // typing on.
                Assert.Contains("Informe seu nome", celular.Fazer("tap Cadastrar-se"));
                celular.Fazer("answer OK");
                celular.Fazer("type Nome = Maria");
                Assert.Contains("Informe seu telefone", celular.Fazer("tap Cadastrar-se"));
                celular.Fazer("answer OK");
                // The phone field is masked as typed: eleven digits become the two-digit area code
                // in parentheses, five digits, a dash and four digits.
                Assert.Contains("[Telefone: (11)98765-4321]", celular.Fazer("type Telefone = 11987654321"));
                celular.Fazer("type Email = maria@exemplo.com");
                Assert.StartsWith("== CadastroConcluidoPage", celular.Fazer("tap Cadastrar-se"));

                // Exactly one user entry is saved, holding the masked phone and the player id.
                var usuario = celular.Entradas("Usuario").Single();
                Assert.Equal("Maria", (string)usuario["Nome"]);
                Assert.Equal("(11)98765-4321", (string)usuario["Telefone"]);
                Assert.Equal("maria@exemplo.com", (string)usuario["Email"]);
                Assert.Equal(Celular.Jogador, (string)usuario["PlayerId"]);
            }
            // A restart on the same folder skips the form and goes straight to the completed page.
            using (var celular = new Celular(pasta, ajustes: longe))
                Assert.StartsWith("== CadastroConcluidoPage", celular.Tela);
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void SemConexao_TentarNovamenteVoltaAoInicioSemDeixarOProgresso()
        {
            using var celular = new Celular(ajustes: "network off");
            var tela = celular.Fazer("tap Tentar novamente");
            Assert.StartsWith("== SemConexaoPage", tela);
            // A failed retry leaves no progress section on the page.
            Assert.DoesNotContain("-- progresso", tela);
            celular.Fazer("network on");
            Assert.StartsWith("== MainPage", celular.Fazer("tap Tentar novamente"));
        }

        [Fact]
        public void LocalizacaoDesativada_PedePermissaoAbreOsAjustesOuSaiAoVoltar()
        {
            using (var celular = new Celular(ajustes: "location off"))
            {
                // Asking for location shows a prompt whose button leads to the home page.
                Assert.Contains("[Acessar o Beldator!]", celular.Fazer("tap Ativar Localização"));
                Assert.StartsWith("== MainPage", celular.Fazer("tap Acessar o Beldator!"));
            }
            using (var celular = new Celular(ajustes: "location off"))
            {
                // Resuming with location still off keeps the page, and only after location is
                // turned on does a resume reach home.
                Assert.StartsWith("== LocalizacaoDesativadaPage", celular.Fazer("resume"));
                celular.Fazer("location on");
                Assert.StartsWith("== MainPage", celular.Fazer("resume"));
            }
        }
    }
}
