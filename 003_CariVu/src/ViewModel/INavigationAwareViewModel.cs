/*
 * Lets a view model receive a navigation parameter as an untyped object, which it must cast to the
 * type that the navigation supplies.
 */
using System.Windows;
using CariVu.BangLib;
using CariVu.Model;
using CariVu.Services;
using CariVu.Utilities;
using CariVu.View;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Dental.Acquisition;
using Dental.Acquisition.Camera;

namespace CariVu.ViewModel
{
    public interface INavigationAwareViewModel
    {
        void SetNavigationParameter(object parameter);
    }
}
