// Stand-in for Prism.Unity.Forms (Prism 6.3 API): the application that builds the Unity container,
// the navigation service and the view models. An interface that nobody registered comes from
// DependencyService, as the Android head's [assembly: Dependency] classes expect.
using System;
using System.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Injection;
using Xamarin.Forms;

namespace Prism.Unity
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }

    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new UnityContainer();
            NavigationService = new PageNavigationService(nome => (Page)Container.Resolve<object>(nome));
            Container.RegisterInstance(NavigationService);
            Container.RegisterInstance<IPageDialogService>(new PageDialogService());
            ViewModelLocator.ViewModelFactory = CriarViewModel;

            initializer?.RegisterTypes(Container);
            RegisterTypes();
            OnInitialized();
        }

        public IUnityContainer Container { get; }

        protected INavigationService NavigationService { get; set; }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();

        object CriarViewModel(Type tipo)
        {
            var obterDoServico = typeof(DependencyService).GetMethods()
                .Single(m => m.Name == nameof(DependencyService.Get) && m.GetParameters().Length == 1);
            foreach (var parametro in tipo.GetConstructors().SelectMany(c => c.GetParameters()))
            {
                var servico = parametro.ParameterType;
                if (servico.IsInterface && !Container.IsRegistered(servico))
                    Container.RegisterInstance(servico, obterDoServico.MakeGenericMethod(servico).Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }));
            }
            return Container.Resolve(tipo);
        }
    }

    public static class UnityExtensions
    {
        /// <summary>Registers the page under its type name, the name that NavigateAsync takes.</summary>
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container) where TView : Page
            => container.RegisterType<object, TView>(typeof(TView).Name, new InjectionConstructor());
    }
}
