/*
 * Shared series data: a type set by subclasses and two tooth lists that start empty, whose
 * contents can change but whose references cannot.
 */
using System.Collections.ObjectModel;

namespace CariVu.Model.Series
{
    public abstract class BaseSeries
    {
        public SeriesTypes Type { get; protected set; }

        public ObservableCollection<ToothRange> AdultTeeth { get; } = new ObservableCollection<ToothRange>();

        public ObservableCollection<ToothRange> PrimaryTeeth { get; } = new ObservableCollection<ToothRange>();
    }
}
