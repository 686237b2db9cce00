/*
 * Unit tests for the Turing machine in MaszynaTuringa: they check how tape text is parsed, which
 * programs are rejected, file reading and round trips, running a program, and errors from the
 * constructor and from leaving the tape. In tape text, the single lowercase letter is the head's
 * state, and its index is the head position. In each program rule, the characters are state, read
 * symbol, action (a symbol to write, or L/R) and next state. Several tests write files into the
 * working directory and then read them back.
 */
using MaszynaTuringa;

namespace TestyJednostkoweTuring
{
    using Turing = MaszynaTuringa.Turing;

    [TestClass]
    public class TestTuring
    {
        /// <summary>
        /// The lowercase 'd' at index 3 marks the state and head position, so it is not part of the
        /// tape itself.
        /// </summary>
        private string zapisTaśmy1 = "ABCdEFGH";
        /// <summary>
        /// The state letter comes first here, so the head starts at position 0.
        /// </summary>
        private string zapisTaśmy2 = "aBCDEFGH";

        private string[] program1 = ["qABq", "qBRs", "sBCd"];
        /// <summary>
        /// This differs from program1 only in its first rule, which writes the same symbol A that
        /// it reads.
        /// </summary>
        private string[] program2 = ["qAAq", "qBRs", "sBCd"];
        /// <summary>
        /// This has two rules for the same pair, state q reading A.
        /// </summary>
        private string[] program3 = ["qABq", "qARs", "sBCd"];
        /// <summary>
        /// An empty program is expected to be rejected.
        /// </summary>
        private string[] program4 = []; 
        /// <summary>
        /// The written symbol is lowercase.
        /// </summary>
        private string[] program5 = ["qAbq", "qARs", "sBCd"];
        /// <summary>
        /// The rule's state is uppercase.
        /// </summary>
        private string[] program6 = ["QABq", "qARs", "sBCd"];
        /// <summary>
        /// The first rule has five characters instead of four.
        /// </summary>
        private string[] program7 = ["QABCq", "qARs", "sBCd"];



        [TestMethod]
        public void TestParsujZapisTaśmy1()
        {
            var wynik = Turing.ParsujZapisTaśmy(zapisTaśmy1);

            // Removing the state letter shifts every later symbol left by one.
            CollectionAssert.AreEqual(wynik.Item1, "ABCEFGH".ToArray());
            Assert.AreEqual(wynik.Item2, 'd');
            Assert.AreEqual(wynik.Item3, 3);
        }

        [TestMethod]
        public void TestParsujZapisTaśmy2()
        {
            var wynik = Turing.ParsujZapisTaśmy(zapisTaśmy2);

            CollectionAssert.AreEqual(wynik.Item1, "BCDEFGH".ToArray());
            Assert.AreEqual(wynik.Item2, 'a');
            Assert.AreEqual(wynik.Item3, 0);
        }

        [TestMethod]
        public void TestSprawdźProgramPoprawny()
        {
            Turing.SprawdźProgram(program1);
        }

        
        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny2()
        {
            Turing.SprawdźProgram(program2);
        }

        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny3()
        {
            Turing.SprawdźProgram(program3);
        }

        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny4()
        {
            Turing.SprawdźProgram(program4);
        }

        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny5()
        {
            Turing.SprawdźProgram(program5);
        }

        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny6()
        {
            Turing.SprawdźProgram(program6);
        }

        [TestMethod]
        [ExpectedException(typeof(TuringException))]
        public void TestSprawdźProgramNiepoprawny7()
        {
            Turing.SprawdźProgram(program7);
        }


        [TestMethod]
        public void TestCzytajTaśmę()
        {
            File.WriteAllText("test_taśma.txt", zapisTaśmy1);
            string wynik = Turing.CzytajTaśmę("test_taśma.txt");
            Assert.AreEqual(zapisTaśmy1.Length, wynik.Length);
            for (int i = 0; i < program1.Length; i++)
            {
                // The file contents must come back unchanged, with the state letter still in
                // place.
                Assert.AreEqual(zapisTaśmy1, wynik);
            }
        }

        [TestMethod]
        public void TestCzytajProgram()
        {
            // One rule per line, so the lines read back must match the array element by element.
            File.WriteAllLines("test_program.txt", program1);
            string[] wynik = Turing.CzytajProgram("test_program.txt");
            Assert.AreEqual(program1.Length, wynik.Length);
            for (int i = 0; i < program1.Length; i++)
            {
                Assert.AreEqual(program1[i], wynik[i]);
            }
        }

        [TestMethod]
        public void TestKonstruktora1()
        {
            string taśma = "ABCEFGH";
            char stanGłowicy = 'd';
            int położenieGłowicy = 3;
            string[] program = ["qABq", "qBRs", "sBCd"];

            // This passes the tape, state and position that ParsujZapisTaśmy produced for
            // zapisTaśmy1.
            Turing maszyna = new(taśma.ToArray(), stanGłowicy, położenieGłowicy, program);

            Assert.AreEqual(taśma, new string(maszyna.taśma));
            Assert.AreEqual(stanGłowicy, maszyna.stanGłowicy);
            Assert.AreEqual(położenieGłowicy, maszyna.położenieGłowicy);
            Assert.AreEqual(program, maszyna.program);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void TestKonstruktora2()
        {
            // Null tape and program arguments must raise ArgumentNullException.
            Turing turing = new(null, '@', -1, null);

        }

        [TestMethod]
        public void TestZapisStanuMaszyny()
        {
            File.WriteAllText("test_taśma1.txt", zapisTaśmy1);
            File.WriteAllLines("test_program1.txt", program1);

            Turing maszyna = Turing.Load("test_taśma1.txt", "test_program1.txt");
            maszyna.ZapiszStanMaszyny("test_taśma2.txt");

            string wynik = File.ReadAllText("test_taśma2.txt");
            // Loading and saving must put the state letter back at the head position.
            Assert.AreEqual(zapisTaśmy1, wynik);
        }

        [TestMethod]
        public void TestWykonaniaProgramuZPlików()
        {
            // The state is q, the tape is AAAC, and the head is at 0. The rule qABq turns A into
            // B. The rule qBRq then moves right. At C no rule applies, so the machine stops at
            // position 3.
            File.WriteAllText("test_taśma3.txt", "qAAAC");
            File.WriteAllLines("test_program3.txt", ["qABq", "qBRq"]);

            Turing maszyna = Turing.Load("test_taśma3.txt", "test_program3.txt");
            maszyna.WykonajProgram();
            maszyna.ZapiszStanMaszyny("test_taśma4.txt");

            Assert.AreEqual("BBBqC", File.ReadAllText("test_taśma4.txt"));
        }

        [TestMethod]
        public void TestWyjściaPozaTaśmę()
        {
            // From position 0, moving left leaves the tape. Moving right keeps reading A in state
            // q, so the head steps past index 1 and off the tape.
            Assert.ThrowsExactly<TuringException>(() => new Turing("AA".ToArray(), 'q', 0, ["qALq"]).WykonajProgram());
            Assert.ThrowsExactly<TuringException>(() => new Turing("AA".ToArray(), 'q', 0, ["qARq"]).WykonajProgram());
        }

        [TestMethod]
        public void TestKonstruktoraNiepoprawnaTaśma()
        {
            // A lowercase tape symbol, or L as a tape symbol, makes the tape invalid.
            Assert.ThrowsExactly<TuringException>(() => new Turing("AbC".ToArray(), 'q', 0, program1));
            Assert.ThrowsExactly<TuringException>(() => new Turing("ALC".ToArray(), 'q', 0, program1));
        }

    }
}
