/*
 * Unit tests for the Turing machine model check single quadruples, whole programs, the machine's
 * head-state and loop checks, and complete runs driven from text files. MiniPrivateObject uses
 * reflection to call non-public methods and set non-public fields. This lets private methods of
 * Maszyna, such as the loop check, be tested directly against a history planted into its private
 * field. The end-to-end tests write a tape state and a program to files, load both into a fresh
 * machine, run it, and compare the final tape string and the warning list.
 */
using System.Reflection;
using System.Linq.Expressions;
using Turing.Model;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace TestyJednostkoweTuring
{
    /// <summary>
    /// Reflection wrapper around one object. Lookups use the object's runtime type and only
    /// non-public members, so a public method or field of the same name is not found and causes the
    /// thrown exception.
    /// </summary>
    internal class MiniPrivateObject
    {
        private object instancjaObiektu;

        public MiniPrivateObject(object instancjaObiektu)
        {
            this.instancjaObiektu = instancjaObiektu;
        }

        public object RunPrivateMethod(string methodName, params object[] parametry)
        {
            Type type = instancjaObiektu.GetType();
            MethodInfo? metoda = type.GetMethod
            (
                methodName,
                 BindingFlags.Instance | BindingFlags.NonPublic
            );
            if (metoda is null)
                throw new Exception("Metoda o podanej nazwie nie istnieje");

            // Invoke returns null for a void method, and an exception thrown inside the target
            // arrives wrapped in TargetInvocationException.
            object? wynik = metoda.Invoke(instancjaObiektu, parametry);
            return wynik;
        }

        /// <summary>
        /// Static variant: the Type must be passed explicitly, and Invoke gets null as its target
        /// because there is no instance.
        /// </summary>
        public static object RunPrivateStaticMethod(Type type, string methodName, params object[] parametry)
        {
            MethodInfo? metoda = type.GetMethod
            (
                methodName,
                BindingFlags.Static | BindingFlags.NonPublic
            );
            if (metoda is null)
                throw new Exception("Metoda o podanej nazwie nie istnieje");

            object? wynik = metoda.Invoke(null, parametry);
            return wynik;
        }

        public void UstawPrywatnePole(string fieldName, object value)
        {
            Type type = instancjaObiektu.GetType();
            FieldInfo? pole = type.GetField
            (
                fieldName,
                BindingFlags.Instance | BindingFlags.NonPublic
            );
            if (pole is null)
                throw new Exception("Nie udało się uzyskać dostępu do pola");
            // SetValue rejects a value whose type cannot be assigned to the field; the loop tests
            // rely on it accepting a List<string> for the history field.
            pole.SetValue(instancjaObiektu, value);
        }
    }

    [TestClass]
    public class TestMaszynaTuringa
    {
        [TestMethod]
        public void TestSprawdzaniaPoprawnościStanuGłowicy()
        {
            Maszyna maszyna = new Maszyna();
            // A freshly constructed machine is expected to have a valid head state already,
            // without loading a state or a program.
            bool poprawnyStan = uruchomPrywatnąMetodęSprawdźPoprawnośćGłowicy(maszyna);
            Assert.IsTrue(poprawnyStan);
        }

        [TestMethod]
        public void TestSprawdzaniaPoprawnościInstrukcji()
        {
            Czwórka poprawnaInstrukcja = new Czwórka('a', 'A', 'B', 'b');

            Czwórka błędnaInstrukcja1 = new Czwórka('1', 'A', 'B', 'b');//błędny symbol zastępujący
            Czwórka błędnaInstrukcja2 = new Czwórka('1', 'A', 'B', 'C');//błędny kierunek przesuwania

            bool poprawnyWynik_1 = poprawnaInstrukcja.SprawdźPoprawność();
            bool poprawnyWynik_2 = błędnaInstrukcja1.SprawdźPoprawność();
            bool poprawnyWynik_3 = błędnaInstrukcja2.SprawdźPoprawność();

            Assert.IsTrue(poprawnyWynik_1);
            Assert.IsFalse(poprawnyWynik_2);
            Assert.IsFalse(poprawnyWynik_3);
        }

        [TestMethod]
        public void TestWykrywaniaZapętlenia1()
        {
            //Stworzenie instancji maszyny (do uruchomienia metody niestatycznej)
            Maszyna maszyna = new Maszyna();
            //Stworzenie historii stanów, gdzie pojawia się zapętlenie
            string[] każdyKrokDłuższy = { "qBAAB", "BsAAB", "BaWAB", "qBWAB", "BsWAB", "qBWAB", "BsWAB", "qBWAB" };
            //Ustawienie historii stanów w maszynie
            MiniPrivateObject statusMaszynyPrywatny = new MiniPrivateObject(maszyna);
            // The planted history ends with qBWAB, BsWAB, qBWAB, so qBWAB and BsWAB each occur
            // more than once and the loop check must return true.
            statusMaszynyPrywatny.UstawPrywatnePole("historiaStanów", każdyKrokDłuższy.ToList());
            //Uruchomienie metody
            bool wynikMetody = uruchomPrywatnąMetodęWykryjZapętlenie(maszyna);
            //Sprawdzenie wyniku
            Assert.IsTrue(wynikMetody);
        }

        [TestMethod]
        public void TestWykrywaniaZapętlenia2()
        {
            //Patrz TestWykrywaniaZapętlenia1
            Maszyna maszyna = new Maszyna();
            string[] każdyKrok= { "qBAAB", "BsAAB", "BaWAB", "qBWAB", "BsWAB" };
            MiniPrivateObject statusMaszynyPrywatny = new MiniPrivateObject(maszyna);
            // This replaces the whole history list, so only these five states are examined.
            statusMaszynyPrywatny.UstawPrywatnePole("historiaStanów", każdyKrok.ToList());
            bool wynikMetody = uruchomPrywatnąMetodęWykryjZapętlenie(maszyna);
            //Wynik jest fałszywy, w każdym kroku zachodzi inny stan maszyny
            Assert.IsFalse(wynikMetody);
        }

        /// <summary>
        /// Test metody działającej na całej tablicy czwórek
        /// </summary>
        [TestMethod]
        public void TestSprawdzaniaPoprawnościProgramu()
        {
            // Ten slots but only three filled: slots 3 to 9 stay null, and slot 2 holds the
            // quadruple rejected in TestSprawdzaniaPoprawnościInstrukcji, so the whole array must
            // be judged invalid.
            Czwórka[] istniejącaInstrukcja = new Czwórka[10];
            istniejącaInstrukcja[0] = new Czwórka('a', 'A', 'B', 'b');
            istniejącaInstrukcja[1] = new Czwórka('a', 'B', 'A', 'b');
            istniejącaInstrukcja[2] = new Czwórka('1', 'A', 'B', 'C');

            // The first and third entries are the same quadruple, so two rules cover state a
            // reading symbol A.
            Czwórka[] zBłędem = { new Czwórka('a', 'A', 'B', 'b'), new Czwórka('a', 'B', 'A', 'b'), new Czwórka('a', 'A', 'B', 'b') };
            bool wynik = Program.SprawdźPoprawnośćProgramu(istniejącaInstrukcja);
            //Powtórzona sekwencja w tablicy
            bool wynik2 = Program.SprawdźPoprawnośćProgramu(zBłędem);
            Assert.IsFalse(wynik);
            Assert.IsFalse(wynik2);
        }

        [TestMethod]
        [ExpectedException(typeof(BrakProgramuException))]
        public void TestSprawdzaniaPoprawnościProgramuNull()
        {
            Czwórka[]? pusty = null;
            // The assignment is never completed; the test passes only if the check throws
            // BrakProgramuException for a null array.
            bool wynik = Program.SprawdźPoprawnośćProgramu(pusty);
        }

        //Przykładowy program do jednokrotnego użytku
        private List<Czwórka> program = new List<Czwórka>
        {
            new('q', 'A', 'B', 'q'),
            new('q', 'B', 'R', 's'),
            new('s', 'A', 'W', 'a'),
            new('a', 'A', 'L', 'q'),
            new('a', 'W', 'L', 'q'),
            new('s', 'W', 'L', 'q')
        };

        /// <summary>
        /// Both files use fixed names in the working directory, so each call overwrites the
        /// previous files. Program lines are written one per line, and the machine runs to
        /// completion before it is returned.
        /// </summary>
        private Maszyna wykonajProgramZPlików(string stan, params string[] program)
        {
            File.WriteAllText("test_stan_alvavik.txt", stan);
            File.WriteAllLines("test_program_alvavik.txt", program);
            Maszyna maszyna = new Maszyna();
            maszyna.WczytajStan("test_stan_alvavik.txt");
            maszyna.WczytajProgram("test_program_alvavik.txt");
            maszyna.WykonajProgram();
            return maszyna;
        }

        [TestMethod]
        public void TestWykonaniaProgramuDoKońca()
        {
            // The expected string matches a trace where the state letter sits before the scanned
            // cell: qAAAC, qBAAC, BqAAC, BqBAC, BBqAC, BBqBC, BBBqC. After that no rule exists for
            // q on C, and the run ends with the not-found warning.
            Maszyna maszyna = wykonajProgramZPlików("qAAAC", "qABq", "qBRq");
            Assert.AreEqual("BBBqC", maszyna.ToString());
            Assert.AreEqual("Nie znaleziono instrukcji. Koniec programu", maszyna.Ostrzeżenia.Last());
        }

        [TestMethod]
        [Timeout(10000)]
        public void TestWyjściaPozaTaśmę()
        {
            // The head starts on the leftmost cell and qALq moves left, so the step is refused.
            // The warning list must hold exactly this one entry, and the timeout fails the test if
            // the run does not stop within ten seconds.
            Maszyna maszyna = wykonajProgramZPlików("qAAB", "qALq");
            CollectionAssert.AreEqual(new[] { "Wyjście poza taśmę. Instrukcja nie została wykonana" }, maszyna.Ostrzeżenia);
        }

        [TestMethod]
        public void TestPrzerwaniaZapętlenia()
        {
            // qAB becomes AqB through qARq and returns to qAB through qBLq, so the same state
            // recurs and the run must stop with the loop warning as its last entry.
            Maszyna maszyna = wykonajProgramZPlików("qAB", "qARq", "qBLq");
            Assert.AreEqual("Działanie programu przerwane po wykryciu zapętlenia", maszyna.Ostrzeżenia.Last());
        }

        [TestMethod]
        public void TestBłędówWczytywania()
        {
            // ThrowsExactly requires the exact exception type, not a subclass. Three inputs must
            // each fail while loading: a state with no state letter, a three-character program
            // line, and a line whose third symbol is C.
            Assert.ThrowsExactly<TuringException>(() => wykonajProgramZPlików("AAB", "qABq"));
            Assert.ThrowsExactly<LiniaProgramuNieJestPoprawna>(() => wykonajProgramZPlików("qAAB", "qAB"));
            Assert.ThrowsExactly<ProgramNieJestPoprawnyException>(() => wykonajProgramZPlików("qAAB", "qABq", "qACq"));
        }

        private bool uruchomPrywatnąMetodęSprawdźPoprawnośćGłowicy(Maszyna maszyna)
        {
            MiniPrivateObject statusMaszynyPrywatny = new MiniPrivateObject(maszyna);
            // A null result or any non-bool value is rejected by the is-not-bool check before the
            // cast.
            var wynik = statusMaszynyPrywatny.RunPrivateMethod("sprawdźPoprawnośćGłowicy");
            if (wynik is not bool)
                throw new Exception("Wynik nie jest wartością logiczną");
            return (bool)wynik;
        }

        private bool uruchomPrywatnąMetodęWykryjZapętlenie(Maszyna maszyna)
        {
            MiniPrivateObject statusMaszynyPrywatny = new MiniPrivateObject(maszyna);
            // The method reads whatever history is currently in the machine's private field, so
            // callers plant it first.
            var wynik = statusMaszynyPrywatny.RunPrivateMethod("wykryjZapętlenie");
            if (wynik is not bool)
                throw new Exception("Wynik nie jest wartością logiczną");
            return (bool)wynik;
        }
    }
}
