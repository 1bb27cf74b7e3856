/*
 * Navigates teeth by FDI number: the tooth in the opposing arch, the next and previous teeth, and
 * the primary or secondary tooth sets. All of these except the opposing-arch lookup take an
 * isFlippedView flag.
 */
using CariVu.Model;
using System.Collections.Generic;

namespace CariVu.Services
{
    public interface IToothMapNavigationProvider
    {
        FdiTooth GetToothFromOpposingArch(int fdiToothNo);

        FdiTooth GetNextTooth(int fdiToothNo, bool isFlippedView);

        FdiTooth GetPreviousTooth(int fdiToothNo, bool isFlippedView);

        IEnumerable<FdiTooth> GetSecondaryTeeth(bool isFlippedView);

        IEnumerable<FdiTooth> GetPrimaryTeeth(bool isFlippedView);
    }
}
