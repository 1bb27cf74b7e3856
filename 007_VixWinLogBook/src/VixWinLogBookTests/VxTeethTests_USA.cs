/*
 * Checks, through NUnit, that VxTeethTest produces its expected tooth label for a fixed set of
 * cases while its shared DisplayUSToothNumbering switch is turned on. A one-time setup saves the
 * switch and sets it to true before any test runs, and a one-time teardown puts the saved value
 * back after the last one, so every test here runs with the switch on. Each test builds one
 * VxTeethTest from a case name, an integer, a boolean and an expected string, then asserts that
 * its Result equals its Expected and reports Name on failure. The first two groups pass two-digit
 * integers with the boolean false and then true. The last two groups pass 1 as the integer and
 * instead assign the Teeth property before Result is read.
 */
using NUnit.Framework;

namespace VixWinLogBookTests
{
    /// <summary>
    /// Derives from NUnit's AssertionHelper so that Expect and EqualTo can be called without a
    /// class prefix. No test changes the static switch itself, so the setup and teardown pair is
    /// the only place its value is decided for this fixture.
    /// </summary>
    [TestFixture]
    public class VxTeethTests_USA : AssertionHelper
    {
        /// <summary>
        /// Holds the value DisplayUSToothNumbering had before this fixture changed it, so the
        /// teardown can restore it. It is only meaningful after Init has run, and it is public only
        /// because of how it is declared; nothing else in this fixture reads it.
        /// </summary>
        public bool SavedToothNumbering;

        /// <summary>
        /// Runs once before any test in the fixture. The switch is reached through the type name,
        /// so it is a static member shared by everything that uses VxTeethTest in the same process;
        /// the old value is read first, because overwriting it first would lose it.
        /// </summary>
        [OneTimeSetUp]
        public void Init()
        {
            SavedToothNumbering = VxTeethTest.DisplayUSToothNumbering;
            // All expected strings in this fixture, digits for the false cases and letters or
            // empty strings for the true ones, are checked only while this is true.
            VxTeethTest.DisplayUSToothNumbering = true;
        }

        /// <summary>
        /// Runs once after the last test in the fixture and puts the saved value back, so fixtures
        /// that run later see the switch as it was. The method name Dispose does not make the class
        /// IDisposable; NUnit calls it because of the attribute.
        /// </summary>
        [OneTimeTearDown]
        public void Dispose()
        {
            VxTeethTest.DisplayUSToothNumbering = SavedToothNumbering;
        }

        #region Adult

        /// <summary>
        /// Adult cases pass false as the boolean. The integers walk 18 down to 11, 21 up to 28, 38
        /// down to 31 and 41 up to 48, while the expected strings count 1 to 32 in that same order;
        /// for example 18 expects "1" and 11 expects "8".
        /// </summary>
        [Test]
        public void VxTeethTest_USA_Adult_1()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_01", 18, false, "1");
            // The message argument t.Name is what NUnit prints when the comparison fails, which is
            // how one failing case is told apart from the thirty-odd others that share the same
            // assertion line.
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_2()
        {
            // One step along the first run: 17 expects "2", so each decrease of the integer by one
            // raises the expected number by one until 11.
            VxTeethTest t = new VxTeethTest("USA_Adult_02", 17, false, "2");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_3()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_03", 16, false, "3");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_4()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_04", 15, false, "4");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_5()
        {
            // 14 expects "5", the midpoint of the 18 to 11 run, matching 18 minus 14 plus 1.
            VxTeethTest t = new VxTeethTest("USA_Adult_05", 14, false, "5");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_6()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_06", 13, false, "6");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_7()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_07", 12, false, "7");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_8()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_08", 11, false, "8");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        /// <summary>
        /// Here the integer jumps from 11 to 21, yet the expected numbering continues from "8" to
        /// "9" without a gap, and from this point it rises with the integer instead of falling.
        /// </summary>
        [Test]
        public void VxTeethTest_USA_Adult_9()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_09", 21, false, "9");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_10()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_10", 22, false, "10");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_11()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_11", 23, false, "11");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_12()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_12", 24, false, "12");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_13()
        {
            // 25 expects "13": within the 21 to 28 run the expected number is the integer minus
            // 12.
            VxTeethTest t = new VxTeethTest("USA_Adult_13", 25, false, "13");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_14()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_14", 26, false, "14");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_15()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_15", 27, false, "15");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_16()
        {
            // 28 expects "16", the last of the upper two runs; the next case starts a different
            // run at 38.
            VxTeethTest t = new VxTeethTest("USA_Adult_16", 28, false, "16");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_17()
        {
            // From 28 the integer jumps to 38 and then counts down, so 38 expects "17" and 31
            // expects "24", the same descending pattern the first run used.
            VxTeethTest t = new VxTeethTest("USA_Adult_17", 38, false, "17");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_18()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_18", 37, false, "18");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_19()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_19", 36, false, "19");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_20()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_20", 35, false, "20");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_21()
        {
            // 34 expects "21": within the 38 to 31 run the expected number is 55 minus the
            // integer.
            VxTeethTest t = new VxTeethTest("USA_Adult_21", 34, false, "21");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_22()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_22", 33, false, "22");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_23()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_23", 32, false, "23");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_24()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_24", 31, false, "24");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_25()
        {
            // 41 expects "25", and the run then counts up to 48 expecting "32", rising with the
            // integer as the 21 to 28 run did.
            VxTeethTest t = new VxTeethTest("USA_Adult_25", 41, false, "25");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_26()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_27", 42, false, "26");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_27()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_27", 43, false, "27");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_28()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_28", 44, false, "28");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_29()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_29", 45, false, "29");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_30()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_30", 46, false, "30");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_31()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_31", 47, false, "31");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_32()
        {
            // Last adult case: 48 with false expects "32", the highest label checked in this
            // group.
            VxTeethTest t = new VxTeethTest("USA_Adult_32", 48, false, "32");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        #endregion Adult

        #region Child & Adult

        /// <summary>
        /// Same integers as the Adult region, now with true. Twelve positions expect an empty
        /// string, 18 to 16, 26 to 28, 38 to 36 and 46 to 48; the other twenty expect the letters A
        /// to T in the order the integers are listed.
        /// </summary>
        [Test]
        public void VxTeethTest_USA_Child_Adult_1()
        {
            // The number in each case name is the integer plus 40, here 58 for 18; the test method
            // name keeps the adult number instead.
            VxTeethTest t = new VxTeethTest("USA_Child_58", 18, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_2()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_57", 17, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_3()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_56", 16, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_A()
        {
            // 15 with true expects "A", the first letter; the letters then follow the integers 14
            // down to 11 as B to E.
            VxTeethTest t = new VxTeethTest("USA_Child_55", 15, true, "A");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_B()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_54", 14, true, "B");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_C()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_53", 13, true, "C");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_D()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_52", 12, true, "D");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_E()
        {
            // 11 expects "E", closing the first lettered run; the next case jumps to 21.
            VxTeethTest t = new VxTeethTest("USA_Child_51", 11, true, "E");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_F()
        {
            // After 11 the integers jump to 21 and the letters continue at F, so 21 to 25 expect F
            // to J, integers and letters now rising together.
            VxTeethTest t = new VxTeethTest("USA_Child_61", 21, true, "F");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_G()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_62", 22, true, "G");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_H()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_63", 23, true, "H");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_I()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_64", 24, true, "I");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_J()
        {
            // 25 expects "J", the last letter before the next run of empty expectations.
            VxTeethTest t = new VxTeethTest("USA_Child_65", 25, true, "J");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_14()
        {
            // 26, 27 and 28 expect empty strings again, as 18 to 16 did at the start of the group.
            VxTeethTest t = new VxTeethTest("USA_Child_66", 26, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_15()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_67", 27, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_16()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_68", 28, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_17()
        {
            // The lower row starts at 38: 38 to 36 expect empty strings, and then 35 to 31 expect
            // K to O, integers falling while letters rise.
            VxTeethTest t = new VxTeethTest("USA_Child_78", 38, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_18()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_77", 37, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_19()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_76", 36, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_K()
        {
            // 35 expects "K", continuing the letters right after "J" even though the integer has
            // jumped from 28 to 35 across the empty cases.
            VxTeethTest t = new VxTeethTest("USA_Child_75", 35, true, "K");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_L()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_74", 34, true, "L");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_M()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_73", 33, true, "M");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_N()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_72", 32, true, "N");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_O()
        {
            // 31 expects "O", the last of the falling run; 41 follows.
            VxTeethTest t = new VxTeethTest("USA_Child_71", 31, true, "O");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_P()
        {
            // 41 to 45 expect P to T, integers and letters both rising, so 43 expects "R".
            VxTeethTest t = new VxTeethTest("USA_Child_81", 41, true, "P");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Q()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_82", 42, true, "Q");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_R()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_83", 43, true, "R");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_S()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_84", 44, true, "S");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_T()
        {
            // 45 expects "T", the last letter checked anywhere in this fixture.
            VxTeethTest t = new VxTeethTest("USA_Child_85", 45, true, "T");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_30()
        {
            // 46 to 48 close the group with empty strings, bringing the empty cases to twelve of
            // the thirty-two true cases.
            VxTeethTest t = new VxTeethTest("USA_Child_86", 46, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_31()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_87", 47, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_32()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_88", 48, true, "");
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        #endregion Child & Adult

        #region Set

        /// <summary>
        /// Each case passes 1 as the integer and then assigns to Teeth the same string it gave as
        /// the expected value. The expected strings run 1 to 32, as in the Adult region, so the two
        /// regions check the same labels through different inputs.
        /// </summary>
        [Test]
        public void VxTeethTest_USA_Adult_1_set()
        {
            // Result is read only after Teeth is assigned, so this checks the state left by the
            // assignment rather than by construction alone.
            VxTeethTest t = new VxTeethTest("USA_Adult_01", 1, false, "1");
            // Teeth takes the label text itself, here "1", rather than the two-digit integer the
            // Adult region passed to the constructor for the same case name.
            t.Teeth = "1";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_2_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_02", 1, false, "2");
            t.Teeth = "2";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_3_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_03", 1, false, "3");
            t.Teeth = "3";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_4_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_04", 1, false, "4");
            t.Teeth = "4";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_5_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_05", 1, false, "5");
            t.Teeth = "5";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_6_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_06", 1, false, "6");
            t.Teeth = "6";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_7_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_07", 1, false, "7");
            t.Teeth = "7";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_8_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_08", 1, false, "8");
            t.Teeth = "8";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_9_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_09", 1, false, "9");
            // "9" follows "8" here as in the Adult region, even though no integer jump is involved
            // when the label is given directly.
            t.Teeth = "9";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_10_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_10", 1, false, "10");
            t.Teeth = "10";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_11_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_11", 1, false, "11");
            t.Teeth = "11";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_12_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_12", 1, false, "12");
            t.Teeth = "12";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_13_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_13", 1, false, "13");
            t.Teeth = "13";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_14_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_14", 1, false, "14");
            t.Teeth = "14";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_15_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_15", 1, false, "15");
            t.Teeth = "15";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_16_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_16", 1, false, "16");
            // "16" ends the upper labels; the next case, "17", is the first label the Adult region
            // reached through 38.
            t.Teeth = "16";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_17_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_17", 1, false, "17");
            t.Teeth = "17";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_18_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_18", 1, false, "18");
            t.Teeth = "18";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_19_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_19", 1, false, "19");
            t.Teeth = "19";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_20_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_20", 1, false, "20");
            t.Teeth = "20";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_21_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_21", 1, false, "21");
            t.Teeth = "21";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_22_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_22", 1, false, "22");
            t.Teeth = "22";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_23_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_23", 1, false, "23");
            t.Teeth = "23";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_24_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_24", 1, false, "24");
            t.Teeth = "24";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_25_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_25", 1, false, "25");
            t.Teeth = "25";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_26_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_27", 1, false, "26");
            t.Teeth = "26";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_27_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_27", 1, false, "27");
            t.Teeth = "27";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_28_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_28", 1, false, "28");
            // "28" is assigned with false, as every assignment in this region is.
            t.Teeth = "28";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_29_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_29", 1, false, "29");
            t.Teeth = "29";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_30_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_30", 1, false, "30");
            t.Teeth = "30";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_31_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_31", 1, false, "31");
            t.Teeth = "31";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Adult_32_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Adult_32", 1, false, "32");
            // The last adult assignment: "32" is both the value written to Teeth and the expected
            // Result.
            t.Teeth = "32";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        #endregion Set

        #region Child & Adult Set

        /// <summary>
        /// Each case passes 1 and true, then assigns to Teeth the expected string: empty for twelve
        /// cases and a letter A to T for the other twenty, following the Child &amp; Adult region
        /// name by name.
        /// </summary>
        [Test]
        public void VxTeethTest_USA_Child_Adult_1_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_58", 1, true, "");
            // An empty string is assigned, not null, and the same empty string is the expected
            // value, so this case checks that Result comes out empty after an empty assignment.
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_2_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_57", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_3_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_56", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_A_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_55", 1, true, "A");
            // A letter is assigned here; USA_Child_55 is the name the Child & Adult region paired
            // with 15, which also expected "A".
            t.Teeth = "A";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_B_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_54", 1, true, "B");
            t.Teeth = "B";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_C_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_53", 1, true, "C");
            t.Teeth = "C";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_D_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_52", 1, true, "D");
            t.Teeth = "D";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_E_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_51", 1, true, "E");
            t.Teeth = "E";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_F_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_61", 1, true, "F");
            // "F" goes with USA_Child_61, the name the Child & Adult region used for 21.
            t.Teeth = "F";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_G_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_62", 1, true, "G");
            t.Teeth = "G";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_H_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_63", 1, true, "H");
            t.Teeth = "H";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_I_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_64", 1, true, "I");
            t.Teeth = "I";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_J_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_65", 1, true, "J");
            t.Teeth = "J";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_14_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_66", 1, true, "");
            // An empty assignment again, for the name the Child & Adult region used with 26, where
            // an empty string was also expected.
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_15_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_67", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_16_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_68", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_17_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_78", 1, true, "");
            // USA_Child_78 is the name the Child & Adult region used for 38, which also expected
            // an empty string.
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_18_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_77", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_19_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_76", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_K_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_75", 1, true, "K");
            // "K" goes with USA_Child_75, the name the Child & Adult region used for 35, where "K"
            // was also expected.
            t.Teeth = "K";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_L_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_74", 1, true, "L");
            t.Teeth = "L";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_M_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_73", 1, true, "M");
            t.Teeth = "M";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_N_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_72", 1, true, "N");
            t.Teeth = "N";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_O_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_71", 1, true, "O");
            t.Teeth = "O";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_P_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_81", 1, true, "P");
            // "P" goes with USA_Child_81, the name used for 41 in the Child & Adult region.
            t.Teeth = "P";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Q_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_82", 1, true, "Q");
            t.Teeth = "Q";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_R_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_83", 1, true, "R");
            t.Teeth = "R";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_S_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_84", 1, true, "S");
            t.Teeth = "S";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_T_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_85", 1, true, "T");
            // "T" is the last letter assigned in this region, matching USA_Child_85 and the
            // integer 45 in the Child & Adult region.
            t.Teeth = "T";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_30_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_86", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_31_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_87", 1, true, "");
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }

        [Test]
        public void VxTeethTest_USA_Child_Adult_32_set()
        {
            VxTeethTest t = new VxTeethTest("USA_Child_88", 1, true, "");
            // The final case assigns an empty string for USA_Child_88, the name the Child & Adult
            // region used for 48, and expects an empty Result.
            t.Teeth = "";
            Expect(t.Result, EqualTo(t.Expected), t.Name);
        }
        #endregion Child & Adult Set
    }
}
