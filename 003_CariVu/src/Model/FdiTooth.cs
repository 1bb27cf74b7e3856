using Dental.Teeth.Utility;

namespace CariVu.Model
{
    /// <summary>
    /// A tooth of the chart: its FDI number and its column on its arch.
    /// </summary>
    public class FdiTooth
    {
        public FdiTooth(int toothNumber, int positionOnArch)
        {
            ToothNumber = toothNumber;
            PositionOnArch = positionOnArch;
        }

        public int ToothNumber { get; }

        public int PositionOnArch { get; }

        public MouthArch Arch => Teeth.IsLowerTooth(ToothNumber) ? MouthArch.Lower : MouthArch.Upper;
    }
}
