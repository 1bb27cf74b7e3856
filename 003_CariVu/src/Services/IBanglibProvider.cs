/*
 * Exposes the BangLib instance and its preferences, a working directory path, and whether direct
 * video import is supported.
 */
using CariVu.BangLib;
using CariVu.Model;
using System;

namespace CariVu.Services
{
    public interface IBangLibProvider
    {
        IBangLib BangLib {get;}

        IBangLibPreferences BangLibPreferences { get; }

        String WorkingDir { get; }

        bool SupportsDirectVideoImport { get; }
    }
}
