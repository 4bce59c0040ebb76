/*
 * Wraps a parameterless action as an ICommand, optionally gated by a predicate that is checked
 * again when the command executes.
 */
using System;
using System.Windows.Input;

namespace Member.NativeApp.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            if (canExecute != null){
                this.canExecute = canExecute;
            }
        }
        public RelayCommand(Action execute) : this(execute, null) { }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() {
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from invoking null; listeners hear of changes only when this is called.
            var handler = CanExecuteChanged;
            if (null != handler) {
                handler(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run.
            return null == canExecute || canExecute();
        }

        public virtual void Execute(object parameter){
            // The parameter only reaches CanExecute; when it returns false the call does nothing.
            if (CanExecute(parameter)){
                execute();
            }
        }
    }
}
