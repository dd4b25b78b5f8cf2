// Stand-in for Prism.Forms' Prism.Mvvm (Prism 6.3 API as the app calls it).
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// AutowireViewModel="True" makes Beldator.Views.XPage's binding context a
    /// Beldator.ViewModels.XPageViewModel, built by the factory that the application sets.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: (view, velho, novo) =>
                {
                    if (!(bool)novo) return;
                    var tipoView = view.GetType();
                    // This always appends ViewModel, so a view named FooView looks for
                    // FooViewViewModel, whereas Prism's default appends only Model after a name
                    // ending in View.
                    var nome = tipoView.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
                    var tipoViewModel = tipoView.Assembly.GetType(nome);
                    if (tipoViewModel != null)
                        view.BindingContext = ViewModelFactory(tipoViewModel);
                });

        public static bool GetAutowireViewModel(BindableObject view) => (bool)view.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject view, bool value) => view.SetValue(AutowireViewModelProperty, value);

        public static Func<Type, object> ViewModelFactory { get; set; } = Activator.CreateInstance;
    }
}
