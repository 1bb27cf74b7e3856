/*
 * Passes short ASCII text messages between processes through a named shared-memory block and two
 * named auto-reset events whose names come from the same base name. The receiving side calls
 * Create, which maps the block and polls with a Windows Forms timer. The sending side calls Open
 * and then Send. Send writes the structure, signals the "Exec" event and waits briefly for "Done".
 * The creator's timer sees "Exec", reads the structure, raises OnGotMessage and signals "Done".
 * Close releases the view and the handles.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace VixWinLogBook
{
  public class MemMappedFile
  {
    [DllImport("kernel32.dll")]
    static extern IntPtr OpenFileMapping(UInt32 dwDesiredAccess, bool   bInheritHandle, string lpName);
    [DllImport("kernel32.dll")]
    static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint  dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow,
      uint dwNumberOfBytesToMap);
    [DllImport("kernel32.dll")]
    static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool  bManualReset, bool bInitialState, string lpName);
    [DllImport("kernel32.dll")]
    static extern bool CloseHandle(IntPtr hObject);
    [DllImport("kernel32.dll")]
    static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
    [DllImport("kernel32.dll")]
    static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
    [DllImport("kernel32.dll")]
    static extern bool SetEvent(IntPtr hEvent);
    [DllImport("kernel32.dll")]
    static extern IntPtr CreateFileMapping(UInt32 hFile, IntPtr lpAttributes,
      UInt32 flProtect, UInt32 dwMaximumSizeHigh,
      UInt32 dwMaximumSizeLow, string lpName);

    const UInt32 FILE_MAP_WRITE   = 0x0002;
    const UInt32 WAIT_OBJECT_0    = 0x00000000;
    const UInt32 PAGE_READWRITE   = 0x04;

  private IntPtr myHandleExec;
  private IntPtr myHandleDone;
  private IntPtr myHandleMap;
  private IntPtr myPtrMessageMem;
  private TSharedMemory myMessageMem = new TSharedMemory();
  private bool myOpened = false;
  private System.Windows.Forms.Timer myTimer;

  public event GotMessage OnGotMessage;

  public delegate void GotMessage(string str);

  /// <summary>
  /// Mirror of the shared block: a 4-byte process ID, a fixed 512-byte text buffer and a 4-byte
  /// length, 520 bytes in all, which is why each mapping is sized 512 + 8. Sequential layout in a
  /// class lets Marshal copy it to and from the view with PtrToStructure(IntPtr, object) and
  /// StructureToPtr.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  class TSharedMemory
  {
    public UInt32 m_dwProcessID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=512)] public byte[] m_cText;
    public UInt32 m_nTextLength;
  }

  public MemMappedFile()
  {
  }

   /// <summary>
   /// Only probes whether a mapping with this name exists; the handle is closed at once, so no
   /// state is kept.
   /// </summary>
   public bool IsOpen(string FileName)
   {
      IntPtr HandleMap = OpenFileMapping(FILE_MAP_WRITE, false, FileName);
      bool retVal = (HandleMap != IntPtr.Zero);
      if (retVal)
        CloseHandle(HandleMap);
       return retVal;
   }

  public void Open(string FileName)
  {
    // Repeated calls are ignored once opened. If the mapping does not exist yet, the method
    // returns quietly and myOpened stays false, so Send does nothing.
    if (myOpened)
      return;

    myHandleMap = OpenFileMapping(FILE_MAP_WRITE, false, FileName);
    if (myHandleMap == IntPtr.Zero)
      return;

    myPtrMessageMem = MapViewOfFile(myHandleMap, FILE_MAP_WRITE, 0, 0, 512 + 8);
    // Copies the current shared contents into the managed mirror before this side starts writing
    // to it.
    Marshal.PtrToStructure(myPtrMessageMem, myMessageMem);
    // Same names as in Create; calling CreateEvent with an existing name opens that event, so both
    // processes share it. Both events are auto-reset and start unsignaled.
    myHandleExec = CreateEvent(IntPtr.Zero, false, false, FileName + "Exec");
    myHandleDone = CreateEvent(IntPtr.Zero, false, false, FileName + "Done");
    myOpened = true;
  }

  public void Create(string FileName)
  {
    // The all-ones file handle value asks for a mapping with no disk file behind it.
    myHandleMap = CreateFileMapping(System.UInt32.MaxValue, IntPtr.Zero,
      MemMappedFile.PAGE_READWRITE, 0, 512 + 8, FileName);
    myPtrMessageMem = MapViewOfFile(myHandleMap, FILE_MAP_WRITE, 0, 0, 512 + 8);
    Marshal.PtrToStructure(myPtrMessageMem, myMessageMem);
    myMessageMem.m_dwProcessID = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
    myHandleExec = CreateEvent(IntPtr.Zero, false, false, FileName + "Exec");
    myHandleDone = CreateEvent(IntPtr.Zero, false, false, FileName + "Done");

    // Polls every 100 ms on the UI thread, and each tick may block up to 50 ms in OnTimer.
    myTimer = new System.Windows.Forms.Timer();
    myTimer.Interval = 100;
    myTimer.Tick += new EventHandler(this.OnTimer);
    myTimer.Start();
  }

  public void Close()
  {
    CloseHandle(myHandleExec);
    CloseHandle(myHandleDone);
    // The view is unmapped before the mapping handle is closed.
    UnmapViewOfFile(myPtrMessageMem);
    CloseHandle(myHandleMap);

    myOpened = false;
  }

  public void Send(string Msg)
  {
    if (!myOpened)
      return;

    myMessageMem.m_dwProcessID = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
    // Text is encoded as ASCII and cut at 512 bytes, so a 600-character message sends only its
    // first 512. Bytes after nLength keep their old content, but the length field limits what the
    // reader takes.
    byte[] byText = new ASCIIEncoding().GetBytes(Msg);
    int nLength = Math.Min(byText.Length, myMessageMem.m_cText.Length);
    Array.Copy(byText, 0, myMessageMem.m_cText, 0, nLength);
    myMessageMem.m_nTextLength = (uint) nLength;

    Marshal.StructureToPtr(myMessageMem, myPtrMessageMem, false);
    SetEvent(myHandleExec);
    // Gives the receiver up to 500 ms to signal Done; the outcome does not change what the caller
    // sees.
    uint waitresult = WaitForSingleObject(myHandleDone, 500);
    if (waitresult == WAIT_OBJECT_0)
    {
    }
  }

  private void OnTimer(System.Object myObject,
                            EventArgs myEventArgs)
  {
    uint waitresult = WaitForSingleObject(myHandleExec, 50);
    if (waitresult == WAIT_OBJECT_0)
    {
      Marshal.PtrToStructure(myPtrMessageMem, myMessageMem);
      // Clamps the stored length to the 512-byte buffer, so a length of 1000 reads only 512 bytes.
      int nLength = (int)Math.Min(myMessageMem.m_nTextLength, (uint)myMessageMem.m_cText.Length);
      string Msg = new ASCIIEncoding().GetString(myMessageMem.m_cText, 0,
         nLength);
      if (OnGotMessage != null)
        OnGotMessage(Msg);

      // Releases the sender that is waiting in Send.
      SetEvent(myHandleDone);
    }
  }
}
}
