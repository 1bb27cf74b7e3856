/*
 * Registers pages by type, under an implicit or an explicit key, with an optional localized name
 * and icon; T must be a reference type.
 */
using System.Windows;
using CariVu.Model;
using CariVu.View;
using GalaSoft.MvvmLight;

namespace CariVu.Services
{
    internal interface IMutableNavigationService
    {
        void AddPage<T>(string localizedName = null, string icon = "") where T : class;

        void AddPage<T>(string key, string localizedName, string icon = "") where T : class;
    }
}
