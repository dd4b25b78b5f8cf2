/*
 * Covers building a request on each list page before it is sent. The tests cover medicine photos
 * with quantities, prescription photos, a searchable catalog with quantities and deletion, and
 * changing the delivery address by postal code or by the device's location. Quotes that get posted
 * are read back from the database as when sending. The photo tests end with SemCameraAvisaEVolta,
 * which walks back to home, turns the camera off and checks the tile's warning. Because it runs
 * last, the earlier steps still have the camera.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Beldator.Tests
{
    /// <summary>Building a request: medicine and prescription photos, typed medicines, the delivery address.</summary>
    public class PedidoTests
    {
        /// <summary>Back on the home page with the camera off, the tile's page says so and goes back.</summary>
        static void SemCameraAvisaEVolta(Celular celular, string bloco)
        {
            // At most five backs, so a page that never reaches home cannot loop; the steps below
            // then run from wherever it stopped.
            for (var i = 0; i < 5 && !celular.Tela.StartsWith("== MainPage"); i++)
                celular.Fazer("back");
            celular.Fazer("camera off");
            Assert.Contains("Dispositivo não suporta a captura de imagens", celular.Fazer("tap " + bloco));
            // Answering the warning keeps the user on home rather than opening the list.
            Assert.StartsWith("== MainPage", celular.Fazer("answer OK"));
        }

        [Fact]
        public void FotosDeRemedios_TiraFotosComQuantidadeEPedeOrcamentos()
        {
            using var celular = new Celular();
            var tela = celular.AbrirFotos("Tirar foto da caixa");
            Assert.StartsWith("== ListaRemediosPage", tela);
            Assert.Contains("Entrega: Avenida Paulista, 1578", tela);
            // Every new photo row starts at quantity 1, and typing into row #2 changes only that
            // row.
            Assert.Contains("#1 QUANTIDADE | [1]", tela);
            Assert.Contains("#2 QUANTIDADE | [1]", celular.Fazer("tap OUTRO REMÉDIO"));
            Assert.Contains("#2 QUANTIDADE | [3]", celular.Fazer("type #2 = 3"));
            tela = celular.Fazer("tap PEDIR ORÇAMENTOS");
            Assert.StartsWith("== ConcluirOrcamentoPage", tela);
            Assert.Contains("Entrega: Avenida Paulista, 1578", tela);
            // Registro is the phone's log, and opening the list page must be recorded there.
            Assert.Contains("abriu a pagina: ListaRemediosPage", celular.Registro);

            SemCameraAvisaEVolta(celular, "Tirar foto da caixa");
        }

        [Fact]
        public void FotosDeReceitas_TiraFotosEEnviaAsReceitasAsDrogarias()
        {
            using var celular = new Celular();
            Assert.Contains("#1", celular.AbrirFotos("Tirar foto da minha receita"));
            Assert.Contains("#2", celular.Fazer("tap NOVA RECEITA"));
            Assert.StartsWith("== ConcluirOrcamentoPage", celular.Fazer("tap PEDIR ORÇAMENTOS"));
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("tap CONCLUIR ORÇAMENTO"));

            var solicitados = (JObject)celular.Banco["OrcamentoSolicitado"];
            Assert.Equal(2, solicitados.Count);
            foreach (var drogaria in solicitados.Properties())
            {
                var orcamento = celular.Entradas("OrcamentoSolicitado/" + drogaria.Name).Single();
                // A request made only of prescriptions posts no medicine list.
                Assert.Null(orcamento["ListaRemedios"]);
                var fotos = orcamento["ListaReceitas"].Select(r => new Uri((string)r["FotoString"]).LocalPath).ToArray();
                // The two prescription photos must be distinct saved files, and each must exist on
                // disk.
                Assert.Equal(2, fotos.Distinct().Count());
                Assert.All(fotos, foto => Assert.True(File.Exists(foto)));
            }

            SemCameraAvisaEVolta(celular, "Tirar foto da minha receita");
        }

        [Fact]
        public void DigitarRemedios_FiltraEscolheExcluiEEnviaOuExigeReceita()
        {
            using var celular = new Celular();
            celular.Fazer("tap Digitar o nome");
            // One typed letter filters the catalog: items matching it are listed, and one without
            // it is not.
            var tela = celular.Fazer("type O que você precisa? = d");
            Assert.Contains("> Dipirona", tela);
            Assert.Contains("> Dorflex", tela);
            Assert.DoesNotContain("> Paracetamol", tela);
            tela = celular.Fazer("tap Dipirona");
            // Picking an item clears the search box and adds it as row #1.
            Assert.Contains("[O que você precisa?: ]", tela);
            Assert.Contains("#1 Dipirona", tela);
            celular.Fazer("type O que você precisa? = par");
            celular.Fazer("tap Paracetamol");
            Assert.Contains("#1 Dipirona | Dipirona sódica 500 mg, 10 comprimidos | [4]", celular.Fazer("type Dipirona = 4"));
            // Deleting from the row menu shows an alert, and only after OK is the second row gone.
            Assert.Contains("Remédio removido", celular.Fazer("menu Paracetamol = Excluir"));
            Assert.DoesNotContain("#2", celular.Fazer("answer OK"));
            celular.Fazer("type O que você precisa? = dor");
            // A picked catalog row starts at 0, unlike a photo row.
            Assert.Contains("#2 Dorflex | Relaxante muscular, 10 comprimidos | [0]", celular.Fazer("tap Dorflex"));
            Assert.StartsWith("== ConcluirOrcamentoPage", celular.Fazer("tap PEDIR ORÇAMENTOS"));
            Assert.StartsWith("== AguardarOrcamentoPage", celular.Fazer("tap CONCLUIR ORÇAMENTO"));

            // The typed quantity goes out as typed; a row left at 0 goes out as 1.
            var remedios = celular.Entradas("OrcamentoSolicitado/drogaria-paulista").Single()["ListaRemedios"];
            Assert.Equal(new[] { "Dipirona 4", "Dorflex 1" }, remedios.Select(r => $"{r["NomeRemedio"]} {r["Quantidade"]}"));

            // Two backs return to the typing list with the earlier rows kept, so the next pick
            // becomes #3.
            celular.Fazer("back");
            celular.Fazer("back");
            celular.Fazer("type O que você precisa? = riv");
            celular.Fazer("tap Rivotril");
            tela = celular.Fazer("tap PEDIR ORÇAMENTOS");
            Assert.Contains("#3 Rivotril | Clonazepam 2 mg, 30 comprimidos | [1]", tela);
            // An item needing a prescription stops the send with a warning, and its answer opens
            // the prescription photo list.
            Assert.Contains("necessitam de prescrição médica", tela);
            Assert.StartsWith("== ListaReceitasPage", celular.Fazer("answer OK tirar foto da receita"));
        }

        [Fact]
        public void Endereco_PorCepOuPelaLocalizacaoDoAparelho()
        {
            using var celular = new Celular();
            celular.AbrirFotos("Tirar foto da caixa");
            celular.Fazer("tap TROCAR");
            // Confirm stays disabled until the code has eight digits; seven keep it off.
            Assert.Contains("[CONFIRMAR] (desativado)", celular.Fazer("type Digite aqui seu Cep = 0130200"));
            Assert.DoesNotContain("(desativado)", celular.Fazer("type Digite aqui seu Cep = 01302000"));
            var tela = celular.Fazer("tap CONFIRMAR");
            Assert.StartsWith("== ListaRemediosPage", tela);
            // Stripping carriage returns lets the check hold on either line ending, and the
            // trailing space and newline pin the address ending right there.
            Assert.Contains("Entrega: Rua da Consolação, 930 \n", tela.Replace("\r", ""));

            celular.Fazer("tap TROCAR");
            celular.Fazer("type Digite aqui seu Cep = 99999999");
            // An unknown code confirmed without network keeps the address page and shows a warning
            // once OK is answered.
            tela = celular.TocarSemRede("CONFIRMAR", "OK");
            Assert.StartsWith("== InserirEnderecoPage", tela);
            Assert.Contains("Não foi possivel determinar seu endereco", tela);
            // Confirming again keeps the address set before, not the unknown code.
            Assert.Contains("Entrega: Rua da Consolação, 930", celular.Fazer("tap CONFIRMAR"));

            celular.Fazer("tap TROCAR");
            // Using the device's location restores the address of the phone's position.
            Assert.Contains("Entrega: Avenida Paulista, 1578", celular.Fazer("tap USAR MINHA LOCALIZAÇÃO"));

            // From the last step the address goes along: TROCAR, then OUTRO REMÉDIO keeps it.
            celular.Fazer("tap PEDIR ORÇAMENTOS");
            celular.Fazer("tap TROCAR");
            celular.Fazer("type Digite aqui seu Cep = 01302000");
            tela = celular.Fazer("tap CONFIRMAR");
            // Confirming from the send page returns to the send page rather than the list.
            Assert.StartsWith("== ConcluirOrcamentoPage", tela);
            Assert.Contains("Entrega: Rua da Consolação, 930", tela);
            tela = celular.Fazer("tap OUTRO REMÉDIO");
            Assert.StartsWith("== ListaRemediosPage", tela);
            Assert.Contains("Entrega: Rua da Consolação, 930", tela);
        }
    }
}
