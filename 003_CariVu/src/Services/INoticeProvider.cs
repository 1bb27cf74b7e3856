/*
 * Returns notice text as a single string.
 */
using System.Windows;
using CariVu.BangLib;
using CariVu.Model;

namespace CariVu.Services
{
    public interface INoticeProvider
    {
        string GetNotices();
    }
}
