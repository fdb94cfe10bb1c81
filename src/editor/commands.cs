/*
 * Base for key-edit commands that can always execute and also declare an Undo step; the one
 * subclass here only shows a message box when executed.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace zalrerix.editor
{
    abstract class KeyEditCommandBase : ICommand
    {
        public abstract void Execute(object parameter);
        public abstract void Undo();
        public bool CanExecute(object parameter) { return true; }
        public event EventHandler CanExecuteChanged;
    }

    class DeleteKeyMapCommand : KeyEditCommandBase
    {
        public override void Execute(object parameter)
        {
            System.Windows.MessageBox.Show("delete");
        }

        public override void Undo()
        {
        }
    }
}
