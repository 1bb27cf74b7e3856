using Dental.Teeth.Utility;

namespace VixWinLogBook
{
  /// <summary>
  /// The tooth or region of an image (TOOTHID header tag) and its display label. Ids 1..10 are the
  /// regions UL, UR, LR, LL, BWLC, BWRC, BWLI, BWLM, BWRI, BWRM; two-digit ids are permanent FDI
  /// positions (11..48), shown as the primary tooth of that position (positions 1..5) when the
  /// child chart is on. Labels follow VixWin's US/FDI numbering setting; 0 or no match gives "".
  /// </summary>
  public class VxTeeth
  {
    private static readonly string[] Regions = { "UL", "UR", "LR", "LL", "BWLC", "BWRC", "BWLI", "BWLM", "BWRI", "BWRM" };
    private int myToothId;
    private readonly bool myChildTeeth;

    public VxTeeth(int toothId, bool childTeeth)
    {
      myToothId = toothId;
      myChildTeeth = childTeeth;
    }

    /// <summary>
    /// The label of the id; setting a label stores the id that shows it (0 when none does).
    /// </summary>
    public string Teeth
    {
      get { return Label(myToothId, new ToothNo(VixWin.DisplayUSToothNumbering)); }
      set
      {
        ToothNo toothNo = new ToothNo(VixWin.DisplayUSToothNumbering);
        myToothId = 0;
        for (int id = 1; id <= 48 && !string.IsNullOrEmpty(value); id++)
          if (Label(id, toothNo) == value)
          {
            myToothId = id;
            break;
          }
      }
    }

    private string Label(int id, ToothNo toothNo)
    {
      if (id >= 1 && id <= Regions.Length)
        return Regions[id - 1];
      int quadrant = id / 10, position = id % 10;
      if (quadrant < 1 || quadrant > 4 || position < 1 || position > 8 || (myChildTeeth && position > 5))
        return "";
      return toothNo.ToothToCountry(myChildTeeth ? id + 40 : id);
    }
  }
}
