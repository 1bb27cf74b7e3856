/*
 * Preset full-mouth series for CariVu with 20 adult and 8 primary entries of one tooth each, named
 * from resources.
 */
using CariVu.Properties;

namespace CariVu.Model.Series
{
    public class CarivuFullMouthSeries : BaseSeries, IAcquisitionSeries
    {
        public string Description { set; get; } = Resources
            .CarivuFullMouthSeries_Description_Full_Mouth_Series_designed_for_the_CariVu_device;

        public CarivuFullMouthSeries()
        {
            // Teeth use FDI numbers. The series includes only teeth 4 to 8 of each adult quadrant
            // and teeth 4 and 5 of each primary quadrant, that is, premolars and molars.
            Type = SeriesTypes.FullMouth;

            //Right Side 18 to 14 
            AdultTeeth.Add(new ToothRange(18));
            AdultTeeth.Add(new ToothRange(17));
            AdultTeeth.Add(new ToothRange(16));
            AdultTeeth.Add(new ToothRange(15));
            AdultTeeth.Add(new ToothRange(14));

            //Left Side 24 to 28
            AdultTeeth.Add(new ToothRange(24));
            AdultTeeth.Add(new ToothRange(25));
            AdultTeeth.Add(new ToothRange(26));
            AdultTeeth.Add(new ToothRange(27));
            AdultTeeth.Add(new ToothRange(28));

            //Left Side 38 to 34
            AdultTeeth.Add(new ToothRange(38));
            AdultTeeth.Add(new ToothRange(37));
            AdultTeeth.Add(new ToothRange(36));
            AdultTeeth.Add(new ToothRange(35));
            AdultTeeth.Add(new ToothRange(34));

            //Right Side 44 to 48
            AdultTeeth.Add(new ToothRange(44));
            AdultTeeth.Add(new ToothRange(45));
            AdultTeeth.Add(new ToothRange(46));
            AdultTeeth.Add(new ToothRange(47));
            AdultTeeth.Add(new ToothRange(48));

            //Right Side 55 to 54
            PrimaryTeeth.Add(new ToothRange(55));
            PrimaryTeeth.Add(new ToothRange(54));

            //Left Side 64 to 65
            PrimaryTeeth.Add(new ToothRange(64));
            PrimaryTeeth.Add(new ToothRange(65));

            //Left Side 75 to 74
            PrimaryTeeth.Add(new ToothRange(75));
            PrimaryTeeth.Add(new ToothRange(74));

            //Right Side 84 to 85
            PrimaryTeeth.Add(new ToothRange(84));
            PrimaryTeeth.Add(new ToothRange(85));
        }

        public string Name
        {
            // The name always comes from resources, and assignments are discarded.
            get => Resources.SeriesNames_CarivuFullMouth;
            set { }
        }
    }
}
