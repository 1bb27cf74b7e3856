/*
 * Preset periodontal intra-oral series made of tooth ranges given as strings rather than single
 * teeth; it has no primary teeth.
 */
using CariVu.Properties;

namespace CariVu.Model.Series
{
    public class IOPFullMouthSeries : BaseSeries, IAcquisitionSeries
    {
        public string Description { set; get; } = Resources
            .IOPFullMouthSeries_Description_Periodontal_IO_FMS__Intra_Oral_Full_Mouth_Series_;

        public IOPFullMouthSeries()
        {
            // The upper arch is split into five ranges from 18 to 28, with 12-22 spanning the four
            // front teeth across the midline.
            AdultTeeth.Add(new ToothRange("18-16"));
            AdultTeeth.Add(new ToothRange("15-13"));
            AdultTeeth.Add(new ToothRange("12-22"));
            AdultTeeth.Add(new ToothRange("23-25"));
            AdultTeeth.Add(new ToothRange("26-28"));

            // The same five upper ranges are added a second time, giving ten upper entries.
            AdultTeeth.Add(new ToothRange("18-16"));
            AdultTeeth.Add(new ToothRange("15-13"));
            AdultTeeth.Add(new ToothRange("12-22"));
            AdultTeeth.Add(new ToothRange("23-25"));
            AdultTeeth.Add(new ToothRange("26-28"));

            // The lower arch uses the matching ranges from 48 to 38, each also listed twice, for
            // twenty adult entries in all.
            AdultTeeth.Add(new ToothRange("48-46"));
            AdultTeeth.Add(new ToothRange("45-43"));
            AdultTeeth.Add(new ToothRange("42-32"));
            AdultTeeth.Add(new ToothRange("33-35"));
            AdultTeeth.Add(new ToothRange("36-38"));
            AdultTeeth.Add(new ToothRange("48-46"));
            AdultTeeth.Add(new ToothRange("45-43"));
            AdultTeeth.Add(new ToothRange("42-32"));
            AdultTeeth.Add(new ToothRange("33-35"));
            AdultTeeth.Add(new ToothRange("36-38"));

            Type = SeriesTypes.FullMouth;
        }

        public string Name
        {
            get => Resources.IOPFullMouthSeries_Name_IOP_Series;
            set { }
        }
    }
}
