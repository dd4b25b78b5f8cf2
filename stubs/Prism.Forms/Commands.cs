// Stand-in for Prism.Forms' DelegateCommand.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action _executar;

        public DelegateCommand(Action executeMethod) => _executar = executeMethod;

        /// <summary>
        /// CanExecute is always true here; Prism's DelegateCommand can also take a canExecute
        /// delegate.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute() => _executar();

        void ICommand.Execute(object parameter) => Execute();
    }
}
