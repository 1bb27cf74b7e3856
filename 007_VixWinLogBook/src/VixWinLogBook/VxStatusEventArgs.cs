/*
 * Progress data for the scan: Count images processed so far out of Total files.
 */
using System;

namespace VixWinLogBook
{
  public class VxStatusEventArgs : EventArgs
  {
    public int Total {get;}
    public int Count {get;}

    public VxStatusEventArgs(int count, int total)
    {
      Count = count;
      Total = total;
    }
  }
}
