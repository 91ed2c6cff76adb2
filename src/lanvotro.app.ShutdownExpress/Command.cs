/*
 * Adapts delegates to WPF's ICommand so view models can bind buttons to their methods.
 */
using System;
using System.Windows.Input;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> コマンドクラス </summary>
	internal class Command : ICommand
	{
		/// <summary> コマンド実行時に発生するイベントハンドラ </summary>
		/// <param name="command">実行される処理のハンドラ</param>
		/// <param name="canExecute">実行可能かどうか調べるときに実行されるハンドラ</param>
		public Command(Action<object> command, Func<object, bool> canExecute)
		{
			// The action is required; a null canExecute is allowed and means always executable.
			if(command == null)
			{
				throw new ArgumentException();
			}
			_command = command;
			_canExecute = canExecute;
		}

		private Action<object> _command;
		private Func<object, bool> _canExecute;

		public void Execute(object parameter)
		{
			_command(parameter);
		}
		public bool CanExecute(object parameter)
		{
			return (_canExecute == null) || (_canExecute(parameter));
		}
		/// <summary>
		/// Forwards to CommandManager.RequerySuggested, so WPF re-checks CanExecute on its own
		/// triggers rather than on a call from this class.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
	}
}
