/*
 * Common base for the view models: Dispose routes to MvvmLight's Cleanup so that overriding
 * cleanup runs on disposal, and a navigation parameter is kept for derived classes.
 */
using System;
using GalaSoft.MvvmLight;

namespace CariVu.ViewModel
{
	public abstract class CariVuViewModelBase : ViewModelBase, IDisposable, INavigationAwareViewModel
	{
		#region Constructor, Destructor and Initialization

		protected CariVuViewModelBase( )
        {
        }

		#endregion // Constructor, Destructor and Initialization

		protected object NavigationParameter;

		#region Methods and Commands

		public void Dispose()
		{
			Cleanup();
		}

		public virtual void SetNavigationParameter(object parameter)
		{
			NavigationParameter = parameter;
		}

		#endregion // Methods and Commands
	}
}
