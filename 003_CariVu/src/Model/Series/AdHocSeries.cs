/*
 * Series of type AdHoc with a settable name and description and no preset teeth.
 */
namespace CariVu.Model.Series
{
    public class AdHocSeries : BaseSeries, IAcquisitionSeries
    {
        public AdHocSeries()
        {
            Type = SeriesTypes.AdHoc;
        }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
