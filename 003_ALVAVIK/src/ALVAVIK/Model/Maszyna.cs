/*
 * Simulates a Turing machine on a character tape with a head state and position; the tape starts
 * as AAAB with head q at 0 until WczytajStan replaces it. WczytajStan and WczytajProgram come
 * before WykonajProgram, which loops: find the instruction for the head state and the symbol under
 * the head, apply it, record the rendered state and check the history for repetition. Progress and
 * warnings go out through two events.
 */
namespace Turing.Model;

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class Maszyna
{
	private List<char> taśma = new() { 'A', 'A', 'A', 'B' };
	private char stanGłowicy = 'q';
	private int pozycjaGłowicy = 0;
	private Program? program;
	/// <summary>
	/// Never cleared, so repeats are found across all steps since the object was made.
	/// </summary>
	private List<string> historiaStanów = new();

	public List<string> Ostrzeżenia { get; private set; } = new();

	private void dodajOstrzeżenie(string ostrzeżenie)
	{
		Ostrzeżenia.Add(ostrzeżenie);
		onDodaneOstrzeżenie();
	}

	public void WczytajProgram(string ścieżkaPliku)
	{
		program = Program.WczytajProgram(ścieżkaPliku);
		onStateChanged(null);
	}

	public void WczytajStan(string ścieżkaPliku)
	{
		string stan = File.ReadAllText(ścieżkaPliku);
		
		// -1 means no head letter seen yet.
		this.pozycjaGłowicy = -1;
		for(int i = 0; i < stan.Length; i++)
		{
			char chr = stan[i];
			if(char.IsLower(chr))
			{
				if(pozycjaGłowicy >= 0)
					throw new TuringException("Błąd podczas wczytywania stanu. Powielona litera głowicy");
				// The head letter is cut out, so the head sits on the next character: AqAB gives
				// tape AAB with the head at 1, while AABq leaves position 3 on a 3-cell tape,
				// which WykonajProgram rejects.
				pozycjaGłowicy = i;
				stanGłowicy = chr;
				// usunięcie z 'stan' znaku i
				stan = ( i > 0 ? stan.Substring(0, i) : "" ) + (i < stan.Length ? stan.Substring(i+1) : "");
			}
		}
		if(pozycjaGłowicy < 0)
			throw new TuringException("Błąd podczas wczytywania stanu. Brak litery głowicy");

		this.taśma = stan.ToCharArray().ToList();
	}

	private bool sprawdźPoprawnośćGłowicy()
	{
		if(char.IsLower(this.stanGłowicy) == false)
			return false;
		if(this.pozycjaGłowicy < 0 || this.pozycjaGłowicy >= taśma.Count)
			return false;
		return true;
	}

	private void wykonajInstrukcję(Czwórka instrukcja)
	{
		// L and R move without writing and anything else is written under the head; a move off the
		// tape throws before the position or state changes.
		switch(instrukcja.nzk)
		{
			case 'L':
				if(this.pozycjaGłowicy - 1 < 0)
					throw new WyjściePozaTaśmęException();
				this.pozycjaGłowicy--;
				break;
			case 'R':
				if(this.pozycjaGłowicy + 1 > this.taśma.Count - 1)
					throw new WyjściePozaTaśmęException();
				this.pozycjaGłowicy++;
				break;
			default:
				this.taśma[this.pozycjaGłowicy] = instrukcja.nzk;
				break;
		}
		this.stanGłowicy = instrukcja.nsg;
	}

	private bool wykryjZapętlenie()
	{
		int last_index;
		// Checks whether the last i states equal the i before them, for each i up to half the
		// history: for x,y,x,y, i=1 compares y with x, and i=2 matches x,y with x,y.
		for(int i = 1; i <= Math.Floor(historiaStanów.Count()/2.0); i++) // Sprawdź kolejne podzbiory stanów, od najkrótszego do najdłuższego
		{
			last_index = historiaStanów.Count() - i;
			// wyciągnij dwa kolejne podzbiory stanów
			var podzbiór1 = historiaStanów.GetRange(last_index, i);
			var podzbiór2 = historiaStanów.GetRange(last_index - i, i);

			if(podzbiór1.SequenceEqual(podzbiór2))
				return true; // Znaleziono zapętlenie
		}
		return false; // Nie znaleziono zapętlenia
	}

	// metoda wykonująca wczytany program na wczytanym stanie
	public void WykonajProgram()
	{
		if(this.program == null)
			throw new BrakProgramuException();

		if(sprawdźPoprawnośćGłowicy() == false)
		{
			throw new StanGłowicyNieJestPoprawnyException();
		}
		bool działaj = true;
		onStateChanged(null);
		int wykryteZapętlenia = 0;
		do
		{
			działaj = true;
			try
			{
				var instrukcja = program.ZnajdźOdpowiedniąInstrukcję(stanGłowicy, taśma[pozycjaGłowicy]);
				wykonajInstrukcję(instrukcja);
				this.historiaStanów.Add(this.ToString());
				if(this.wykryjZapętlenie())
				{
					this.dodajOstrzeżenie("Wykryto zapętlenie");
					wykryteZapętlenia++;
					// Only the third detection stops the run; earlier ones just warn.
					if(wykryteZapętlenia > 2)
					{
						this.dodajOstrzeżenie("Działanie programu przerwane po wykryciu zapętlenia");
						działaj = false;
					}
				}
				onStateChanged(instrukcja.ToString());
			}
			catch(NieZnalezionoInstrukcjiException)
			{
				this.dodajOstrzeżenie("Nie znaleziono instrukcji. Koniec programu");
				działaj = false;
			}
			catch(WyjściePozaTaśmęException)
			{
				this.dodajOstrzeżenie("Wyjście poza taśmę. Instrukcja nie została wykonana");
				działaj = false;
			}
			catch(TuringException)
			{
				// These two handlers leave działaj true, so the loop continues.
				this.dodajOstrzeżenie("Inny błąd związany z działaniem maszyny Turingi");
			}
			catch(Exception ex)
			{
				this.dodajOstrzeżenie("Inny błąd: " + ex.Message);
			}
		} while(działaj);
	}

	public override string ToString()
	{
		// Puts the state letter before the cell under the head, the format WczytajStan reads: tape
		// AAB, position 1, state q gives AqAB.
		return new string(this.taśma.ToArray()).Insert(this.pozycjaGłowicy, this.stanGłowicy.ToString());
	}


	#region Zdarzenia
	public event EventHandler<StateChangedEventArgs>? StateChanged;
	void onStateChanged(string? ostatniaInstrukcja = null)
	{
		if(StateChanged != null)
		{
			StateChanged(this, new StateChangedEventArgs() { OpisStanu = this.ToString(), OstatniaInstrukcja = ostatniaInstrukcja});
		}
	}
	public event EventHandler? DodaneOstrzeżenie;
	void onDodaneOstrzeżenie()
	{
		if(DodaneOstrzeżenie != null)
			DodaneOstrzeżenie(this, EventArgs.Empty);
	}
	
	public class StateChangedEventArgs : EventArgs
	{
		public string OpisStanu = null;
		public string? OstatniaInstrukcja;
	}
	#endregion
}
