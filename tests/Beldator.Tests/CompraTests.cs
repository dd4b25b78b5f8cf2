/*
 * Drives the app's purchase flow through Celular by sending it text commands such as tap, answer,
 * type, menu and notify. Each command returns the screen text, whose start names the page on top,
 * and the tests check that text along with the entries left under Pedidos, Concluidos and
 * Clientes. ComOrcamentos builds each test's starting data. Within a test the commands run in
 * order, each acting on the screen the previous one left.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Beldator.Tests
{
    /// <summary>The quotes, a quote's details, checkout and the order done.</summary>
    public class CompraTests
    {
        /// <summary>
        /// Quote i is keyed -Orcamento{i} and named Drogaria {i}, so ComOrcamentos(3) gives
        /// Drogaria 1 to 3 and 0 gives none. A given customer becomes the only entry, -Cliente1,
        /// under Clientes/Jogador, replacing any Clientes node already there.
        /// </summary>
        static string ComOrcamentos(int quantos, JObject cliente = null) => Celular.NovaPasta(banco =>
        {
            for (var i = 1; i <= quantos; i++)
                Celular.Orcamento(banco, "-Orcamento" + i, "Drogaria " + i);
            if (cliente != null)
                banco["Clientes"] = new JObject { [Celular.Jogador] = new JObject { ["-Cliente1"] = cliente } };
        });

        /// <summary>
        /// Covers the quote list: one quote removed through its menu with a confirm and an OK, then
        /// all removed at once, each checked on screen and in the Pedidos entries.
        /// </summary>
        [Fact]
        public void Orcamentos_MostramRodapeExcluemEApagamTodos()
        {
            using var celular = new Celular(ComOrcamentos(3));
            var tela = celular.Fazer("tap VER MEUS PEDIDOS");
            Assert.Contains("#1 Drogaria 1 | 30 a 40 min | 4.8 | Orçamento com 3 itens por: | R$ 27.80", tela);
            // The footer about another pharmacy still answering is absent while three quotes are
            // listed and shows once only two remain.
            Assert.DoesNotContain("Tem mais uma drogaria respondendo seu pedido", tela);

            Assert.Contains("Tem certeza que deseja remover este pedido?", celular.Fazer("menu Drogaria 3 = Excluir"));
            Assert.Contains("Orçamento Removido", celular.Fazer("answer Sim"));
            Assert.StartsWith("== MainPage", celular.Fazer("answer OK"));
            Assert.Equal(2, celular.Entradas("Pedidos/" + Celular.Jogador).Length);

            tela = celular.Fazer("tap VER MEUS PEDIDOS");
            Assert.DoesNotContain("Drogaria 3", tela);
            Assert.Contains("Tem mais uma drogaria respondendo seu pedido", tela);
            celular.Fazer("tap DELETAR ORÇAMENTOS");
            tela = celular.Fazer("answer OK");
            Assert.StartsWith("== MainPage", tela);
            Assert.Contains("Pedido Removido", tela);
            Assert.Empty(celular.Entradas("Pedidos/" + Celular.Jogador));

            celular.Fazer("answer OK");
            Assert.StartsWith("== MainPage", celular.Fazer("notify Novo orçamento"));
        }

        /// <summary>
        /// Covers a quote's detail popup: removing items lowers the counts and totals, emptying a
        /// quote disables COMPRAR, and a quote with items left still opens the payment page.
        /// </summary>
        [Fact]
        public void Detalhes_RemoverBaixaOsTotaisEDesativaACompra()
        {
            using var celular = new Celular(ComOrcamentos(2));
            celular.Fazer("tap VER MEUS PEDIDOS");
            var tela = celular.Fazer("tap Drogaria 1");
            Assert.Contains("-- popup DetalhesOrcamentoPage", tela);
            Assert.Contains("#1 Dipirona | 2x | R$ 8.90 | [Remover]", tela);
            // The figures fit together: Dipirona at 2 × 8.90 = 17.80 plus 10.00 for the other item
            // gives the list's 27.80, and Total adds 5.00 more. So once Dipirona goes, Subtotal is
            // 10.00 and Total is 15.00.
            Assert.Contains("Total: R$ 32.80", tela);
            celular.Fazer("tap Dipirona");
            tela = celular.Fazer("answer Sim");
            Assert.DoesNotContain("Dipirona", tela);
            Assert.Contains("Itens: 1", tela);
            Assert.Contains("Subtotal: R$ 10.00", tela);
            Assert.Contains("Total: R$ 15.00", tela);
            Assert.DoesNotContain("-- popup", celular.Fazer("tap FECHAR"));

            celular.Fazer("tap Drogaria 2");
            celular.Fazer("tap Dipirona");
            celular.Fazer("answer Sim");
            celular.Fazer("tap Dorflex");
            // Both items of Drogaria 2 are now removed, and with none left the buy button shows as
            // disabled.
            Assert.Contains("[COMPRAR] (desativado)", celular.Fazer("answer Sim"));
            celular.Fazer("tap FECHAR");

            celular.Fazer("tap Drogaria 1");
            tela = celular.Fazer("tap COMPRAR");
            Assert.StartsWith("== DadosPagamentoPage", tela);
            Assert.Contains("Drogaria 1", tela);
        }

        /// <summary>
        /// Covers checkout: prefilled customer fields, each validation alert, a save failed without
        /// a connection and its retry, the stored order, and the final page's share and return.
        /// </summary>
        [Fact]
        public void Pagamento_ValidaConcluiOPedidoETelaFinalCompartilhaEVolta()
        {
            var cliente = new JObject { ["Nome"] = "Ana", ["Telefone"] = "(11)98765-4321", ["Rua"] = "Rua Augusta", ["Numero"] = "10", ["Complemento"] = "casa" };
            using var celular = new Celular(ComOrcamentos(1, cliente));
            celular.Fazer("tap VER MEUS PEDIDOS");
            celular.Fazer("tap Drogaria 1");
            celular.Fazer("tap COMPRAR");
            var tela = celular.Esperar("[Complemento: casa]");
            Assert.Contains("[Seu Nome: Ana]", tela);
            Assert.Contains("[Seu telefone: (11)98765-4321]", tela);
            Assert.Contains("[Rua/Av: Rua Augusta]", tela);
            Assert.Contains("[Complemento: casa]", tela);
            Assert.DoesNotContain("Solicitar troco para:", tela);

            Assert.DoesNotContain("-- alerta", celular.Fazer("tap CONCLUIR PEDIDO"));
            celular.Fazer("tap [ ]");
            Assert.Contains("Tipo de pagamento vazio", celular.Fazer("tap CONCLUIR PEDIDO"));
            celular.Fazer("answer OK");
            Assert.Contains("Solicitar troco para:", celular.Fazer("tap DINHEIRO"));
            // Número is the address number: leaving it empty is refused, and the 20 typed next
            // replaces the saved 10 in both the order and the customer entry.
            celular.Fazer("type Número =");
            Assert.Contains("Campo obrigatório vazio", celular.Fazer("tap CONCLUIR PEDIDO"));
            celular.Fazer("answer OK");
            celular.Fazer("type Número = 20");

            // Without a connection nothing is saved: the app says so and the user tries again.
            tela = celular.TocarSemRede("CONCLUIR PEDIDO", "Ok");
            Assert.StartsWith("== DadosPagamentoPage", tela);
            Assert.Contains("Ocorreu um erro inesperado", tela);
            tela = celular.Fazer("tap CONCLUIR PEDIDO");
            Assert.StartsWith("== PedidoConcluidoPage", tela);
            Assert.Contains("Sua entrega será feita entre 30 a 40 min.", tela);

            var concluido = celular.Entradas("Concluidos/drogaria-paulista").Single();
            Assert.Equal("DINHEIRO", (string)concluido["TipoPagamento"]);
            // Logradouro joins street, typed number and complement with commas: Rua Augusta, 20
            // and casa give the value below.
            Assert.Equal("Rua Augusta,20,casa", (string)concluido["EnderecoInformado"]["Logradouro"]);
            // DataCriacao is compared with one exact instant, so this check depends on the clock
            // the app reads giving that value.
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), (DateTime)concluido["DataCriacao"]);
            var clientes = celular.Entradas("Clientes/" + Celular.Jogador);
            Assert.Equal("20", (string)clientes.Single()["Numero"]);
            Assert.Empty(celular.Entradas("Pedidos/" + Celular.Jogador));

            Assert.Contains("-- compartilhado: Baixe já o app beldator um ótimo app para comprar remedios  http://www.app-farmacia.example", celular.Fazer("tap INDIQUE AMIGOS"));
            Assert.StartsWith("== MainPage", celular.Fazer("tap Comprar mais"));
        }
    }
}
