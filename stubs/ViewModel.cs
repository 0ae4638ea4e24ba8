// Stand-in for the WPFCommonViewModel library: the view model base class and the relay commands
// that the plug-in's view models use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WPFCommonViewModel.ViewModel
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Sets the field and raises PropertyChanged; false when the value was already there.
		/// </summary>
		protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			return true;
		}
	}
}

namespace WPFCommonViewModel.Command
{
	/// <summary>
	/// A command whose enabled state is asked again whenever WPF's CommandManager suggests it.
	/// </summary>
	public class RelayCommand<T> : ICommand
	{
		private readonly Action<T> _execute;
		private readonly Func<T, bool> _canExecute;

		public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null) =>
			(_execute, _canExecute) = (execute, canExecute);

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter) => _canExecute?.Invoke((T)parameter) ?? true;

		public void Execute(object parameter) => _execute((T)parameter);
	}

	public class RelayCommand : RelayCommand<object>
	{
		public RelayCommand(Action execute, Func<bool> canExecute = null)
			: base(_ => execute(), canExecute == null ? null : _ => canExecute())
		{
		}
	}
}
