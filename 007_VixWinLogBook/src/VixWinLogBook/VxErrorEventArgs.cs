/*
 * Event data that carries an error message string, set once at construction and read through
 * Message.
 */
using System;

namespace VixWinLogBook
{
  public class VxErrorEventArgs : EventArgs
  {
    private string myErrorMsg = "";

    public VxErrorEventArgs(string Message)
    {
      myErrorMsg = Message;
    }

    public string Message
    {
      get { return myErrorMsg; }
    }
  }
}
