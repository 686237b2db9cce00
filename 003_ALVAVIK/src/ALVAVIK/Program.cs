/*
 * Console entry point: loads the tape state and then the program from files, prints each state and
 * warning through the machine's events, runs the program and turns exceptions into messages before
 * printing OK.
 */
using System;
using System.Linq;
using Turing.Model;

namespace ALVAVIK;

class Program
{
	static void wyświetlStan(object? sender, Maszyna.StateChangedEventArgs e)
	{
		Console.WriteLine(e.OpisStanu);
		if(e.OstatniaInstrukcja != null)
			Console.WriteLine("Wykonano instrukcję: " + e.OstatniaInstrukcja);
	}
	static void wyświetlOstatnieOstrzeżenie(object? sender, EventArgs e)
	{
		var maszyna = sender as Maszyna;
		if(maszyna == null)
			throw new NullReferenceException("Pusta referencja do obiektu maszyny Turinga");

		// Last is the warning just added, since Maszyna raises the event right after appending it.
		Console.WriteLine("Ostrzeżenie: " + maszyna.Ostrzeżenia.Last());
	}

	static void Main(string[] args)
	{
		string ścieżka_stanu = "stan.txt";
		string ścieżka_programu = "program.txt";

		try
		{
			if(args.Length > 0)
			{
				// With no arguments stan.txt and program.txt are used; otherwise exactly two are
				// needed, with the state path first.
				if(args.Length != 2)
					throw new ArgumentException("Nieodpowiednia liczba parametrów programu");
				ścieżka_stanu = args[0];
				ścieżka_programu = args[1];
			}

			Console.WriteLine("Maszyna Turinga");
			Maszyna maszyna = new Maszyna();
			maszyna.StateChanged += wyświetlStan;
			maszyna.DodaneOstrzeżenie += wyświetlOstatnieOstrzeżenie;
			
			Console.WriteLine("Wczytuję stan z pliku '"+ścieżka_stanu+"'...");
			maszyna.WczytajStan(ścieżka_stanu);
			Console.WriteLine("Wczytuję program z pliku '"+ścieżka_programu+"'...");
			maszyna.WczytajProgram(ścieżka_programu);
			
			maszyna.WykonajProgram();
		}
		catch(ProgramNieJestPoprawnyException)
		{
			// Caught ahead of TuringException, its base type, so it gets its own message.
			Console.WriteLine("Program nie jest poprawny");
		}
		catch(StanGłowicyNieJestPoprawnyException)
		{
			Console.WriteLine("Stan maszyny nie jest poprawny");
		}
		catch(TuringException ex)
		{
			Console.Error.WriteLine("Inny błąd związany z działaniem maszyny Turingi");
			if(ex.Message != null)
				Console.Error.WriteLine("Opis błędu: " + ex.Message);
		}
		catch(Exception ex)
		{
			Console.Error.WriteLine("Inny błąd: " + ex.Message);
		}

		Console.WriteLine("OK.");
	}
}
