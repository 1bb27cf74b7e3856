/*
 * User-defined series of type Custom. It is built either empty from a name, or by taking the name
 * and tooth entries of another series.
 */
namespace CariVu.Model.Series
{
    public class CustomSeries : BaseSeries, IAcquisitionSeries
    {
        public CustomSeries(string name, string desc = "")
        {
            Name = name;
            Type = SeriesTypes.Custom;
            Description = desc;
        }

        /// <summary>
        /// The type becomes Custom whatever the source. Description is not taken over and stays
        /// null.
        /// </summary>
        public CustomSeries(IAcquisitionSeries s)
        {
            Name = s.Name;
            Type = SeriesTypes.Custom;
            foreach (var t in s.AdultTeeth)
            {
                AdultTeeth.Add(t);
            }

            foreach (var t in s.PrimaryTeeth)
            {
                PrimaryTeeth.Add(t);
            }
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }
}
