// The phone's text screen: it prints what the user sees (the top page, its visible elements a line
// each, one line per list row, autocomplete suggestions, the open popup, an open alert, the
// progress) and carries out the user's touches on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Com.OneSignal;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfNumericUpDown.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Beldator.Host
{
    class Linha
    {
        public string Texto;
        public Action Tocar;
        public Action<string> Digitar;
        public Cell Celula;
        public bool Botao;
    }

    class Tela
    {
        readonly LacoPrincipal _laco;
        readonly NavegacaoHost _navegacao;
        readonly List<AlertArguments> _alertas = new List<AlertArguments>();
        Application _app;
        Page _visivel;

        public Tela(LacoPrincipal laco, NavegacaoHost navegacao)
        {
            _laco = laco;
            _navegacao = navegacao;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName,
                (pagina, alerta) => Device.BeginInvokeOnMainThread(() => _alertas.Add(alerta)));
        }

        /// <summary>Gives the application its navigation, as Android's platform does.</summary>
        public void Ligar(Application app)
        {
            _app = app;
            app.NavigationProxy.Inner = _navegacao;
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    _navegacao.Limpar();
            };
            _laco.AposTrabalho = AtualizarPagina;
            AtualizarPagina();
        }

        Page PaginaVisivel()
        {
            var pagina = _navegacao.ModalStack.LastOrDefault() ?? _app.MainPage;
            return pagina is NavigationPage navegacao ? navegacao.CurrentPage : pagina;
        }

        /// <summary>The page that comes into view appears, the one that leaves it disappears.</summary>
        void AtualizarPagina()
        {
            if (_app.MainPage != null)
                _app.MainPage.IsPlatformEnabled = true;
            var pagina = PaginaVisivel();
            if (pagina == _visivel)
                return;
            _visivel?.SendDisappearing();
            _visivel = pagina;
            pagina?.SendAppearing();
        }

        public static bool Ajustar(string aparelho, string valor)
        {
            var gps = (GeolocatorImplementation)CrossGeolocator.Current;
            switch (aparelho)
            {
                case "network":
                    CrossConnectivity.Current.IsConnected = valor == "on";
                    return true;
                case "location":
                    gps.IsGeolocationEnabled = valor == "on";
                    return true;
                case "camera":
                    CrossMedia.Current.IsCameraAvailable = valor == "on";
                    return true;
                case "position":
                    var numeros = valor.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    gps.Posicao = new Position(numeros[0], numeros[1]);
                    return true;
            }
            return false;
        }

        public void Executar(string comando)
        {
            var partes = comando.Trim().Split(' ', 2);
            var resto = partes.Length > 1 ? partes[1].Trim() : "";
            var divisao = resto.Split('=', 2).Select(p => p.Trim()).ToArray();
            switch (partes[0])
            {
                case "tap":
                    Tocar(resto);
                    break;
                case "type":
                    Agir(divisao[0], l => l.Digitar != null, l => l.Digitar(divisao.ElementAtOrDefault(1) ?? ""));
                    break;
                case "menu":
                    Agir(divisao[0], l => l.Celula?.ContextActions.Count > 0, l =>
                    {
                        var acao = l.Celula.ContextActions.FirstOrDefault(m => m.Text == divisao.ElementAtOrDefault(1));
                        if (acao == null)
                            Console.WriteLine("-- (a linha não tem essa ação)");
                        else
                            ((IMenuItemController)acao).Activate();
                    });
                    break;
                case "answer":
                    Responder(resto);
                    break;
                case "back":
                    Voltar();
                    break;
                case "resume":
                    _app.SendSleep();
                    _app.SendResume();
                    break;
                case "notify":
                    OneSignal.Current.AbrirNotificacao(resto);
                    break;
                case "wait":
                    _laco.Rodar(TimeSpan.FromSeconds(double.Parse(resto, CultureInfo.InvariantCulture)));
                    break;
                default:
                    if (!Ajustar(partes[0], resto))
                        Console.WriteLine("-- (comando desconhecido)");
                    break;
            }
            AtualizarPagina();
        }

        void Tocar(string texto) => Agir(texto, l => l.Tocar != null, l => l.Tocar());

        /// <summary>Acts on the first line that holds the text and can take that action.</summary>
        void Agir(string texto, Func<Linha, bool> podeAgir, Action<Linha> executar)
        {
            if (_alertas.Any())
            {
                Console.WriteLine("-- (há um alerta aberto: answer BOTÃO)");
                return;
            }
            if (ProgressoHost.Texto != null)
            {
                Console.WriteLine("-- (o progresso cobre a tela)");
                return;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var linha = Linhas((Element)popup ?? PaginaVisivel()).FirstOrDefault(l => podeAgir(l) && l.Texto.Contains(texto));
            if (linha == null)
                Console.WriteLine($"-- (nada na tela com \"{texto}\")");
            else
                executar(linha);
        }

        void Responder(string botao)
        {
            var alerta = _alertas.FirstOrDefault();
            if (alerta == null || (botao != alerta.Accept && botao != alerta.Cancel))
            {
                Console.WriteLine("-- (não há alerta com esse botão)");
                return;
            }
            _alertas.Remove(alerta);
            alerta.SetResult(botao == alerta.Accept && alerta.Accept != null);
        }

        /// <summary>Android's back button.</summary>
        void Voltar()
        {
            if (PopupNavigation.Instance.PopupStack.Any())
                PopupNavigation.Instance.PopAsync();
            else if (_navegacao.ModalStack.Any())
            {
                if (!_navegacao.ModalStack.Last().SendBackButtonPressed())
                    _app.NavigationProxy.PopModalAsync();
            }
            else if (_app.MainPage?.SendBackButtonPressed() != true)
                Console.WriteLine("-- (o app foi para o fundo)");
        }

        public string Desenhar()
        {
            var tela = new StringBuilder();
            var pagina = PaginaVisivel();
            tela.AppendLine($"== {pagina?.GetType().Name}" + (string.IsNullOrEmpty(pagina?.Title) ? "" : $": {pagina.Title}"));
            foreach (var linha in Linhas(pagina))
                tela.AppendLine(linha.Texto);
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                tela.AppendLine($"-- popup {popup.GetType().Name}");
                foreach (var linha in Linhas(popup))
                    tela.AppendLine(linha.Texto);
            }
            foreach (var alerta in _alertas)
                tela.AppendLine($"-- alerta: {alerta.Title} | {alerta.Message}" + (alerta.Accept == null ? "" : $" [{alerta.Accept}]") + $" [{alerta.Cancel}]");
            if (ProgressoHost.Texto != null)
                tela.AppendLine($"-- progresso: {ProgressoHost.Texto}");
            tela.Append("-----");
            return tela.ToString();
        }

        static List<Linha> Linhas(Element elemento)
        {
            var linhas = new List<Linha>();
            if (elemento != null)
                Coletar(elemento, true, null, linhas);
            return linhas;
        }

        static void Coletar(Element elemento, bool ativo, View gesto, List<Linha> linhas)
        {
            if (elemento is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                ativo &= visual.IsEnabled;
            }
            if (elemento is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                gesto = view;
            switch (elemento)
            {
                case Label label:
                    var texto = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrEmpty(texto))
                        linhas.Add(new Linha
                        {
                            Texto = texto,
                            Tocar = gesto == null ? null : () =>
                            {
                                if (ativo)
                                    foreach (var toque in gesto.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                                        toque.SendTapped(gesto);
                            }
                        });
                    return;
                case Button botao:
                    linhas.Add(new Linha { Texto = $"[{botao.Text}]" + (ativo ? "" : " (desativado)"), Botao = true, Tocar = () => { if (ativo) botao.SendClicked(); } });
                    return;
                case Xamarin.Forms.CheckBox caixa:
                    linhas.Add(new Linha { Texto = caixa.IsChecked ? "[x]" : "[ ]", Tocar = () => { if (ativo) caixa.IsChecked = !caixa.IsChecked; } });
                    return;
                case Entry entrada:
                    linhas.Add(new Linha
                    {
                        Texto = $"[{entrada.Placeholder}: {entrada.Text}]",
                        Digitar = valor =>
                        {
                            if (!ativo)
                                return;
                            // As the user types: a character at a time.
                            entrada.Text = "";
                            foreach (var caractere in valor)
                                entrada.Text = (entrada.Text ?? "") + caractere;
                        }
                    });
                    return;
                case SfNumericUpDown numero:
                    linhas.Add(new Linha { Texto = $"[{numero.Value}]", Digitar = valor => numero.Value = double.Parse(valor, CultureInfo.InvariantCulture) });
                    return;
                case SfAutoComplete auto:
                    linhas.Add(new Linha { Texto = $"[{auto.Watermark}: {auto.Text}]", Digitar = valor => auto.Text = valor });
                    foreach (var item in auto.FilteredItems)
                        linhas.Add(new Linha { Texto = "  > " + string.Join(" | ", Linhas(Criar(auto.ItemTemplate, item)).Select(l => l.Texto)), Tocar = () => auto.SelectedItem = item });
                    return;
                case ListView lista:
                    var celulas = lista.TemplatedItems;
                    for (var i = 0; i < celulas.Count; i++)
                    {
                        var indice = i;
                        linhas.Add(LinhaDaLista(indice, celulas[i], () => lista.NotifyRowTapped(indice, null)));
                    }
                    if (lista.FooterElement != null)
                        Coletar(lista.FooterElement, ativo, gesto, linhas);
                    return;
                case SfListView lista:
                    var posicao = 0;
                    foreach (var item in lista.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
                        linhas.Add(LinhaDaLista(posicao++, Criar(lista.ItemTemplate, item), () => lista.SelectedItem = item));
                    if (lista.FooterTemplate != null)
                        Coletar(Criar(lista.FooterTemplate, lista.BindingContext), ativo, gesto, linhas);
                    return;
                case Image _:
                    return;
            }
            foreach (var filho in ((IElementController)elemento).LogicalChildren.ToList())
                Coletar(filho, ativo, gesto, linhas);
        }

        static Element Criar(DataTemplate modelo, object contexto)
        {
            var conteudo = (Element)(modelo is DataTemplateSelector seletor ? seletor.SelectTemplate(contexto, null) : modelo).CreateContent();
            conteudo.BindingContext = contexto;
            return conteudo;
        }

        /// <summary>A list row: its texts on one line; a touch presses its button, or selects the row.</summary>
        static Linha LinhaDaLista(int indice, Element conteudo, Action tocarLinha)
        {
            var celula = conteudo as ViewCell;
            var partes = Linhas(celula?.View ?? conteudo);
            return new Linha
            {
                Texto = $"  #{indice + 1} " + string.Join(" | ", partes.Select(l => l.Texto)),
                Tocar = partes.FirstOrDefault(l => l.Botao)?.Tocar ?? tocarLinha,
                Digitar = partes.FirstOrDefault(l => l.Digitar != null)?.Digitar,
                Celula = celula
            };
        }
    }
}
