using VixWinLogBook;

namespace VixWinLogBookTests
{
    /// <summary>
    /// One VxTeeth case of the VxTeeth fixtures: a name for the failure message, the tooth id and
    /// chart it starts from, and the label expected back.
    /// </summary>
    public class VxTeethTest
    {
        private VxTeeth teeth;
        private string name;
        private string expected;

        public VxTeethTest(string name, int toothId, bool childTeeth, string expected)
        {
            this.name = name;
            this.expected = expected;
            this.teeth = new VxTeeth(toothId, childTeeth);
        }

        public string Name
        {
            get { return name; }
        }

        public string Expected
        {
            get { return expected; }
        }

        /// <summary>
        /// The label VxTeeth shows now.
        /// </summary>
        public string Result
        {
            get { return teeth.Teeth; }
        }

        /// <summary>
        /// Enters a label, as the user would.
        /// </summary>
        public string Teeth
        {
            set { teeth.Teeth = value; }
        }

        /// <summary>
        /// VixWin's ToothNumbering preference (1 = US numbering), which VxTeeth reads.
        /// </summary>
        public static bool DisplayUSToothNumbering
        {
            get
            {
                return VixWin.DisplayUSToothNumbering;
            }
            set
            {
                VixWinTests.DisplayUSToothNumbering = value;
            }
        }
    }
}
