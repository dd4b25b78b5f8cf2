/*
 * Backs the sign-up form and binds name, phone and email. Its command checks that a name and a
 * phone were given, saves a Usuario with the OneSignal player id to Firebase, sets the "cadastrou"
 * flag and navigates to the completion page. The progress indicator is shown first and hidden on
 * every exit path. Errors go to App Center crash and analytics tracking, followed by an alert.
 * Each read of Telefone reformats the stored value into a masked phone number.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Beldator.Helpers;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Windows.Input;

namespace Beldator.ViewModels
{
    public class CadastroPageViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private readonly IProgress _progress;
        private string _telefone;

        public ICommand CadastrarCommand { get; set; }

        public CadastroPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IProgress progress)
        {
            _navigationService = navigationService;
            _dialogService = pageDialogService;
            _progress = progress;

            CadastrarCommand = new DelegateCommand(async () =>
            {
                try
                {
                    _progress.Show("Carregando");
                    // Only null counts as missing; an empty string passes this check.
                    if (Nome == null)
                    {
                        _progress.Hide();
                        await _dialogService.DisplayAlertAsync("Ops ...", "Informe seu nome", "OK");
                        return;
                    }
                    if (Telefone == null)
                    {
                        _progress.Hide();
                        await _dialogService.DisplayAlertAsync("Ops ...", "Informe seu telefone", "OK");
                        return;
                    }
                    await FirebaseService.Insert(new Usuario { Nome = Nome, Telefone = Telefone, Email = Email, PlayerId = OneSignalUtil.PlayerID });
                    // MainPageViewModel reads this flag at startup to choose between
                    // CadastroConcluidoPage and CadastroPage.
                    Settings.AppSettings.AddOrUpdateValue("cadastrou", true);
                    await _navigationService.NavigateAsync("//CadastroConcluidoPage");
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    Analytics.TrackEvent("Erro cadastro" + ex.Message);
                    await _dialogService.DisplayAlertAsync("Ops ...", "Erro ao fazer seu cadastro tente novamente mais tarde", "OK");
                }
                finally
                {
                    _progress.Hide();
                }
            });
        }

        public string Telefone
        {
            // The getter writes the masked value back into _telefone without raising a change, so
            // later reads and the setter's comparison see the formatted text.
            get
            {
                // A 9-character value without a parenthesis, such as 123456789, gets inserts at 0,
                // 3 and 8 and becomes (12)3456-789.
                if (_telefone?.Length == 9)
                {
                    if (_telefone?.Contains("(") == false)
                        _telefone = _telefone.Insert(0, "(").Insert(3, ")").Insert(8, "-");
                }
                // A 14-character value is stripped of punctuation and re-masked with the dash at
                // 9: for example, (12)3456-78901 becomes 12345678901 and then (12)34567-8901.
                if (_telefone?.Length == 14)
                {
                    _telefone = _telefone.Replace("(", "").Replace(")", "").Replace("-", "");
                    _telefone = _telefone.Insert(0, "(").Insert(3, ")").Insert(9, "-");
                }
                // Longer values are cut to 14 characters; for example, 14 raw digits
                // 12345678901234 are not stripped, become (12)34567-8901234 (17) and are cut to
                // (12)34567-8901.
                if (_telefone?.Length > 14) _telefone = _telefone.Remove(14);
                return _telefone;
            }
            set
            {
                if (value != _telefone)
                {
                    _telefone = value;
                    RaisePropertyChanged(nameof(Telefone));
                }
            }
        }

        private string _email;

        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged(nameof(Email));
                }
            }
        }

        private string _nome;

        public string Nome
        {
            get => _nome;
            set
            {
                if (_nome != value)
                {
                    _nome = value;
                    RaisePropertyChanged(nameof(Nome));
                }
            }
        }

        private bool _isRunning;
        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                RaisePropertyChanged(nameof(IsRunning));
            }
        }
    }
}
