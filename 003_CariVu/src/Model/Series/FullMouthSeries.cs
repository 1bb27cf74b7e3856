/*
 * Preset full-mouth series covering every permanent and every primary tooth in FDI numbering. It
 * has 32 adult and 20 primary entries of one tooth each, a fixed name and a resource description.
 */
using CariVu.Properties;

namespace CariVu.Model.Series
{
    public class FullMouthSeries : BaseSeries, IAcquisitionSeries
    {
        public string Description { set; get; } = Resources
            .FullMouthSeries_Description_Full_Mouth_Series_Ideal_for_an_initial_exam;

        public FullMouthSeries()
        {
            Type = SeriesTypes.FullMouth;

            //Right Side 18 to 11 
            AdultTeeth.Add(new ToothRange(18));
            AdultTeeth.Add(new ToothRange(17));
            AdultTeeth.Add(new ToothRange(16));
            AdultTeeth.Add(new ToothRange(15));
            AdultTeeth.Add(new ToothRange(14));
            AdultTeeth.Add(new ToothRange(13));
            AdultTeeth.Add(new ToothRange(12));
            AdultTeeth.Add(new ToothRange(11));

            //Left Side 21 to 28
            AdultTeeth.Add(new ToothRange(21));
            AdultTeeth.Add(new ToothRange(22));
            AdultTeeth.Add(new ToothRange(23));
            AdultTeeth.Add(new ToothRange(24));
            AdultTeeth.Add(new ToothRange(25));
            AdultTeeth.Add(new ToothRange(26));
            AdultTeeth.Add(new ToothRange(27));
            AdultTeeth.Add(new ToothRange(28));

            //Left Side 38 to 31
            AdultTeeth.Add(new ToothRange(38));
            AdultTeeth.Add(new ToothRange(37));
            AdultTeeth.Add(new ToothRange(36));
            AdultTeeth.Add(new ToothRange(35));
            AdultTeeth.Add(new ToothRange(34));
            AdultTeeth.Add(new ToothRange(33));
            AdultTeeth.Add(new ToothRange(32));
            AdultTeeth.Add(new ToothRange(31));

            //Right Side 41 to 48
            AdultTeeth.Add(new ToothRange(41));
            AdultTeeth.Add(new ToothRange(42));
            AdultTeeth.Add(new ToothRange(43));
            AdultTeeth.Add(new ToothRange(44));
            AdultTeeth.Add(new ToothRange(45));
            AdultTeeth.Add(new ToothRange(46));
            AdultTeeth.Add(new ToothRange(47));
            AdultTeeth.Add(new ToothRange(48));

            //Right Side 55 to 51
            PrimaryTeeth.Add(new ToothRange(55));
            PrimaryTeeth.Add(new ToothRange(54));
            PrimaryTeeth.Add(new ToothRange(53));
            PrimaryTeeth.Add(new ToothRange(52));
            PrimaryTeeth.Add(new ToothRange(51));

            //Left Side 61 to 65
            PrimaryTeeth.Add(new ToothRange(61));
            PrimaryTeeth.Add(new ToothRange(62));
            PrimaryTeeth.Add(new ToothRange(63));
            PrimaryTeeth.Add(new ToothRange(64));
            PrimaryTeeth.Add(new ToothRange(65));

            //Left Side 75 to 71
            PrimaryTeeth.Add(new ToothRange(75));
            PrimaryTeeth.Add(new ToothRange(74));
            PrimaryTeeth.Add(new ToothRange(73));
            PrimaryTeeth.Add(new ToothRange(72));
            PrimaryTeeth.Add(new ToothRange(71));

            //Right Side 81 to 85
            PrimaryTeeth.Add(new ToothRange(81));
            PrimaryTeeth.Add(new ToothRange(82));
            PrimaryTeeth.Add(new ToothRange(83));
            PrimaryTeeth.Add(new ToothRange(84));
            PrimaryTeeth.Add(new ToothRange(85));
        }

        public string Name
        {
            get => Resources.SeriesNames_FullMouth;
            // The setter ignores the value; Name always reads from resources.
            set { }
        }
    }
}
