namespace MaszynaTuringa {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    
 
    /// <param name="message">The error message that explains the reason for the exception</param>
    /// <param name="innerException">The exception that is the cause of the current exception,
    /// or a null reference if no inner exception is specified.</param>
    public class TuringException : Exception{
 
        
     public TuringException (string? message = null, Exception? innerException = null) : base(message, innerException){}
 
    }
     
 
 
    /// <param name="taśma">The string of tape characters</param>
    /// <param name="stanGłowicy">The character representing the state of the machine</param>
    /// <param name="położenieGłowicy">The index in <paramref name="taśma"/> representing position of the head</param>
    /// <param name="program">The string of program representing, each line of the program as a separate string</param>
    public partial class Turing{
        public char[] taśma { get; private set; }
 
 
        public char stanGłowicy { get; private set; }
 
 
        public int położenieGłowicy { get; private set; }
 
     
        public string[] program { get; private set; }
 
 
 
    /// <summary>
    /// Odczytuje zawartość pliku taśmy.
    /// </summary>
    /// <param name="ścieżkaPlikuTaśmy">Ścieżka do pliku taśmy, z której program odczyta dane.</param>
    /// <returns>Zawartość pliku taśmy.</returns>
    /// <exception cref="TuringException">Rzucany, gdy wystąpi błąd podczas odczytu pliku taśmy.</exception>
    public static string CzytajTaśmę(string ścieżkaPlikuTaśmy)
    {
        string? zawartość = File.ReadAllText(ścieżkaPlikuTaśmy);
        if (zawartość == null)
        {
            throw new TuringException("Nie udało się wczytać taśmy");
        }
        return zawartość;
    }
 
 
    /// <summary>
    /// Odczytuje program z pliku.
    /// </summary>
    /// <param name="ścieżkaPlikuProgramu">Ścieżka do pliku programu.</param>
    /// <returns>Tablica stringów zawierających wszystkie linie programu.</returns>
    /// <exception cref="TuringException">Rzucany, gdy wystąpi błąd podczas odczytu pliku programu.</exception>
        public static string[] CzytajProgram(string ścieżkaPlikuProgramu)
        {
            try
            {
                return File.ReadAllLines(ścieżkaPlikuProgramu);
            }
            catch (Exception ex)
            {
                throw new TuringException("Błąd odczytu pliku program", ex);
            }
        }
        
   /// <summary>
   /// Parsuje zapis taśmy, wyodrębniając taśmę, stan głowicy i położenie głowicy.
   /// </summary>
   /// <param name="zapisTaśmy">Zapis taśmy w formie tekstu.</param>
   /// <returns>Krotka zawierająca taśmę, stan głowicy i położenie głowicy.</returns>
   /// <exception cref="TuringException">Rzucany, gdy zapis taśmy jest błędny.</exception>
      public static (char[], char, int) ParsujZapisTaśmy(string zapisTaśmy)
        {
            List<char> taśma = new List<char>();
            // With no lower-case letter the state stays '\0', which SprawdźStanGłowicy rejects in
            // Load.
            char stanGłowicy = '\0';
            int położenieGłowicy = 0;

            for (int i = 0; i < zapisTaśmy.Length; i++)
            {
                // L and R are reserved for head moves in program lines, so they may not appear on
                // the tape.
                if (zapisTaśmy[i] == 'L' || zapisTaśmy[i] == 'R')
                {
                    throw new TuringException("Błąd w zapisie taśmy");
                }

                // Upper-case letters become tape cells; any other character, such as a line break,
                // is skipped.
                if (char.IsUpper(zapisTaśmy[i]))
                {
                    taśma.Add(zapisTaśmy[i]);
                }

                // The lower-case letter marks the head, which sits on the cell written right after
                // it. For example, "ABcD" gives tape ABD, state c and position 2 (on D). The
                // position is the index in the raw text, so it equals the tape index only while
                // every earlier character is upper-case. If several lower-case letters appear, the
                // last one wins.
                if (char.IsLower(zapisTaśmy[i]))
                {
                    położenieGłowicy = i;
                    stanGłowicy = zapisTaśmy[i];
                }
            }

            return (taśma.ToArray(), stanGłowicy, położenieGłowicy);
        }
      
       /// <summary>
       /// Sprawdza poprawność stanu głowicy.
       /// </summary>
       /// <param name="stanGłowicy">Stan głowicy.</param>
       /// <param name="położenieGłowicy">Położenie głowicy na taśmie.</param>
       /// <param name="długośćTaśmy">Długość taśmy.</param>
       /// <returns>True, jeśli stan głowicy jest niepoprawny, w przeciwnym razie false.</returns>
       public static bool SprawdźStanGłowicy(char stanGłowicy, int położenieGłowicy, int długośćTaśmy)
        {
            // True means invalid. The head must stand on an existing cell, so the state letter may
            // not be the last character of the tape record.
            return !char.IsLower(stanGłowicy) || położenieGłowicy < 0 || położenieGłowicy >= długośćTaśmy;
        }
      
       
       /// <summary>
       /// Sprawdza poprawność programu.
       /// </summary>
       /// <param name="program">Tablica stringów reprezentujących program.</param>
       /// <exception cref="TuringException">Rzucany, gdy program zawiera błędy lub jest pusty.</exception>
       public static void SprawdźProgram(string[] program)
        {
            List<string> duplikatyProgramu = new List<string>();
            
            if (program.Length == 0)
                throw new TuringException("Program nie zawiera żadnej linii");

            foreach (var linia in program)
            {
                if (string.IsNullOrEmpty(linia))
                    throw new TuringException("Pusta linia programu");
                // Each line is a quadruple: current state, read symbol, symbol to write or L/R
                // move, and next state.
                if (linia.Length != 4)
                    throw new TuringException("Niepoprawna długość linii programu");
                if (!char.IsLower(linia[0]) || !char.IsUpper(linia[1]) || !char.IsUpper(linia[2]) || !char.IsLower(linia[3]))
                    throw new TuringException("Niepoprawna składnia czwórki");
                // Such a line leaves both state and symbol unchanged, so it would match again on
                // every step and the run would never halt.
                if (linia[0] == linia[3] && linia[1] == linia[2])
                    throw new TuringException("Palindrom: linia programu nie wprowadzająca zmian");

                // State plus read symbol must be unique, so at most one line applies to any
                // situation and FirstOrDefault picks without ambiguity.
                string najbardziejZnaczącaCzęśćLinii = linia.Substring(0, 2);

                if (duplikatyProgramu.Contains(najbardziejZnaczącaCzęśćLinii))
                    throw new TuringException("Powtarzające się programy");

                duplikatyProgramu.Add(najbardziejZnaczącaCzęśćLinii);
                
            }
        }

       /// <summary>
       /// Sprawdza poprawność taśmy.
       /// </summary>
       /// <param name="taśma">Tablica znaków taśmy.</param>
       /// <exception cref="TuringException">Rzucany, gdy taśma jest pusta lub zawiera niepoprawny znak.</exception>
       public static void SprawdźTaśmę(char[] taśma)
        {
            if (taśma.Length == 0)
                throw new TuringException("Taśma nie zawiera żadnego znaku");

            foreach (var znak in taśma)
            {
                // L and R are excluded because they mean head moves, not symbols.
                if (!char.IsUpper(znak) || znak == 'L' || znak == 'R')
                    throw new TuringException("Niepoprawny znak na taśmie");
            }
        }
 
       /// <summary>
       /// Zapisuje stan taśmy wraz ze stanem głowicy do pliku.
       /// </summary>
       /// <param name="ścieżkaPliku">Ścieżka pliku, w którym zapisywany jest stan taśmy.</param>
       public void ZapiszStanMaszyny(string ścieżkaPliku)
       {
           
           try
           {
               StringBuilder stanMaszyny = new StringBuilder(new string(taśma));
               // Puts the state letter in front of the head cell, the same layout ParsujZapisTaśmy
               // reads.
               stanMaszyny.Insert(położenieGłowicy, char.ToLower(stanGłowicy));
               File.WriteAllText(ścieżkaPliku, stanMaszyny.ToString());
           }
           catch (Exception ex)
           {
               throw new TuringException("Błąd podczas zapisywania stanu maszyny", ex);
           }
       }

        /// <summary>
        /// initializes a new instance of <see cref="Turing"/>.
        /// </summary>
        public Turing(char[] taśma, char stanGłowicy, int położenieGłowicy, string[] program)
        {
            if (taśma == null) throw new ArgumentNullException("Argument taśma nie może być pusty");
            if (program == null) throw new ArgumentNullException("Argument program nie może być pusty");
           
            // Each failure is wrapped so the outer message names which input was wrong and the
            // inner one says why.
            try
            {
                SprawdźTaśmę(taśma);
                this.taśma = taśma;
            }
            catch (Exception ex)
            {
                throw new TuringException("Niepoprawna taśma", ex);
            }
           
            try
            {
                SprawdźProgram(program);
                this.program = program;
            }
            catch (Exception ex)
            {
                throw new TuringException("Błędny program", ex);
            }

            this.stanGłowicy = stanGłowicy;
            this.położenieGłowicy = położenieGłowicy;
        } 


 
    /// <summary>
    /// Wczytuje stan maszyny Turinga z plików taśmy i programu.
    /// </summary>
    /// <param name="ścieżkaTaśmy">Ścieżka do pliku taśmy.</param>
    /// <param name="ścieżkaProgramu">Ścieżka do pliku programu.</param>
    /// <returns>Instancja maszyny Turinga.</returns>
    public static Turing Load(string ścieżkaTaśmy, string ścieżkaProgramu)
        {
            string zawartośćTaśmy = CzytajTaśmę(ścieżkaTaśmy);

            var (złożonaTaśma, złożonyStanGłowicy, złożonePołożenieGłowicy) = ParsujZapisTaśmy(zawartośćTaśmy);
            
            // The head is checked here because the constructor validates only the tape and the
            // program.
            if (SprawdźStanGłowicy(złożonyStanGłowicy, złożonePołożenieGłowicy, złożonaTaśma.Length))
                throw new Exception("Błędny stan głowicy");
            
            string[] złożonyProgram = CzytajProgram(ścieżkaProgramu);
            
            return new Turing(złożonaTaśma, złożonyStanGłowicy, złożonePołożenieGłowicy, złożonyProgram);
        }
                
        private string? znajdźWłaściwąLinięProgramu()
        {
            // Finding no line for the current state and symbol is what halts the machine.
            return program.FirstOrDefault(linia => linia[0] == stanGłowicy && linia[1] == taśma[położenieGłowicy]);
        }
 
        public void wykonajWłaściwąLinięProgramu(string czwórka)
        {
            int nowePołożenieGłowicy = położenieGłowicy;
            // L and R move the head; any other letter overwrites the current cell and leaves the
            // head in place.
            if (czwórka[2] == 'L')
                nowePołożenieGłowicy--;
            else if (czwórka[2] == 'R')
                nowePołożenieGłowicy++;
            else
                taśma[położenieGłowicy] = czwórka[2];

            // The tape is never extended, so moving off either end throws. Position and state are
            // assigned only after this check, so they keep their last valid values.
            if (SprawdźStanGłowicy(czwórka[3], nowePołożenieGłowicy, taśma.Length))
                throw new TuringException("Wyjście poza taśmę");

            położenieGłowicy = nowePołożenieGłowicy;
            stanGłowicy = czwórka[3];
        }

        /// <summary>
        /// Wykonuje kolejno instrukcje w programie znajdującym się wewnątrz obiektu do momentu, gdy praca maszyny zostanie zakończona sukcesem lub niepowodzeniem.
        /// </summary>
        public void WykonajProgram()
        {
            
            string? czwórka;
            // Runs until no line matches; a program that always finds a line never returns.
            while ((czwórka = znajdźWłaściwąLinięProgramu()) != null)
            {
                wykonajWłaściwąLinięProgramu(czwórka);
            }
        }
    }
}
