/*
 * Tracks position in an acquisition series made of tooth ranges. Advance, Reverse, Reset and
 * SkipTo take no result, and the current range is read back through CurrentToothRange. Observers
 * can follow the current series and range via INotifyPropertyChanged. Teeth and PopularSeries are
 * observable collections suited to binding.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CariVu.Model;
using System.Collections.ObjectModel;
using System;

namespace CariVu.Services
{
    public interface ISeriesNavigator : INotifyPropertyChanged
    {
        IAcquisitionSeries CurrentSeries { get; }

        string CurrentSeriesName { get; set; }

        SeriesTypes CurrentSeriesType { get; }
        
        bool IsPrimary { get; set; }        

        ToothRange CurrentToothRange { get; }

        ObservableCollection<ToothRange> Teeth { get; }

        ObservableCollection<IAcquisitionSeries> PopularSeries { get; }
        
        string CurrentSeriesDescription { get; set; }

        /// <summary>
        /// The property has only a getter, yet callers can still change the contents of the
        /// returned List&lt;int&gt;.
        /// </summary>
        List<int> SkipList { get; }
                
        void Advance();

        void Reverse();

        void Reset();

        void SkipTo(ToothRange range);

        void Finish();

        event EventHandler SeriesFinished;
    }
}
