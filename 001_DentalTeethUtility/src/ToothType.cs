/*
 * Classifies a tooth number by asking Teeth in turn whether it is a molar, bicuspid, cuspid or
 * incisor; the first match wins.
 */
namespace Dental.Teeth.Utility
{
    public enum ToothTypes
    {
        Undefined,
        InCisor,
        Cuspid,
        Bicuspid,
        Molar
    }

    public class ToothType
    {
        public static ToothTypes Type(int toothNumber)
        {
            // 0 returns Undefined before any Teeth test. Positions those tests don't cover, such
            // as 19 or primary 56, also end as Undefined.
            if (toothNumber == 0)
            {
                return ToothTypes.Undefined;
            }

            if (Teeth.IsMolar(toothNumber))
            {
                return ToothTypes.Molar;
            }

            if (Teeth.IsBicuspid(toothNumber))
            {
                return ToothTypes.Bicuspid;
            }

            if (Teeth.IsCuspid(toothNumber))
            {
                return ToothTypes.Cuspid;
            }

            if (Teeth.IsIncisor(toothNumber))
            {
                return ToothTypes.InCisor;
            }

            return ToothTypes.Undefined;
        }
    }
}
