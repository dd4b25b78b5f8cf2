// Stand-in for Prism.Forms' page dialog service: it calls Page.DisplayAlert, which the platform answers.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
    }

    public class PageDialogService : IPageDialogService
    {
        static Page Pagina => Application.Current.MainPage;

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => Pagina.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => Pagina.DisplayAlert(title, message, acceptButton, cancelButton);
    }
}
