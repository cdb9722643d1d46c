using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Dratavo.Media.Common.ViewModels
{
	/// <summary>
	/// Raises PropertyChanged for its properties and is kept by ViewModelManager under its Id until
	/// it is disposed, so a view can find it again from an int.
	/// </summary>
	public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
	{
		private static int _lastId;

		public event PropertyChangedEventHandler PropertyChanged;

		public int Id { get; }

		protected BaseViewModel()
		{
			Id = Interlocked.Increment(ref _lastId);
			ViewModelManager.Register(this);
		}

		protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		public void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public virtual void Dispose()
		{
			ViewModelManager.Remove(Id);
		}
	}

	public static class ViewModelManager
	{
		private static readonly Dictionary<int, BaseViewModel> _viewModels = new Dictionary<int, BaseViewModel>();

		internal static void Register(BaseViewModel viewModel)
		{
			lock (_viewModels)
				_viewModels[viewModel.Id] = viewModel;
		}

		internal static void Remove(int id)
		{
			lock (_viewModels)
				_viewModels.Remove(id);
		}

		/// <summary>
		/// The view model with that Id, or null when there is none (or it was disposed).
		/// </summary>
		public static BaseViewModel Fetch(int id)
		{
			lock (_viewModels)
				return _viewModels.TryGetValue(id, out var viewModel) ? viewModel : null;
		}
	}
}
