/*
 * Inert series navigator for design time. It starts in ad-hoc mode with an empty tooth range and
 * an empty tooth collection. Movement, reset, skip and save calls do nothing, so CurrentToothRange
 * never changes. Only Finish has an effect: it raises SeriesFinished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CariVu.Model;
using CariVu.Services;

namespace CariVu.Design
{
    public class DesignSeriesNavigator : ISeriesNavigator
    {
        public ObservableCollection<IAcquisitionSeries> PopularSeries { get; } = new ObservableCollection<IAcquisitionSeries>();
        public List<int> SkipList { get; } = new List<int>();

        public DesignSeriesNavigator ()
        {
            CurrentSeriesType = SeriesTypes.AdHoc;
            CurrentToothRange = new ToothRange ();
            Teeth = new ObservableCollection<ToothRange> ();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// It has no setter and is not assigned in the constructor, so it is always null.
        /// </summary>
        public IAcquisitionSeries CurrentSeries { get; }
        public string CurrentSeriesName { get; set; }
        public SeriesTypes CurrentSeriesType { get; }
        public bool IsPrimary { get; set; }
        public ToothRange CurrentToothRange { get; }
        public ObservableCollection<ToothRange> Teeth { get; }
        public string CurrentSeriesDescription { get; set; }
        public void Advance ()
        {

        }

        public void Reverse ()
        {

        }

        public void Reset ()
        {

        }

        public void SkipTo ( ToothRange range )
        {

        }

        public void Finish ()
        {
            // Raises the event with null arguments, so handlers must not read fields from them.
            SeriesFinished?.Invoke ( this, null );
        }
        public event EventHandler SeriesFinished;

        public void SaveSeries ( IAcquisitionSeries series )
        {

        }
    }
}
