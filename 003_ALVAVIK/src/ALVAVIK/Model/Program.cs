/*
 * Holds a program as an array of instructions, loaded from a text file with one four-character
 * instruction per line, and finds the instruction for a given head state and tape symbol.
 */
namespace Turing.Model;

public class Program
{
	private Czwórka[] program = null;

	public Program(Czwórka[] instrukcje)
	{
		this.program = instrukcje;
		// sprawdzenie poprawności programu
		SprawdźPoprawnośćProgramu(program);
	}

	/// <summary>
	/// Null throws; otherwise it returns false if any instruction fails its case check or two share
	/// the same state and read symbol, which keeps the lookup choice unique.
	/// </summary>
	public static bool SprawdźPoprawnośćProgramu(Czwórka[] program)
	{
		if(program == null)
			throw new BrakProgramuException();
		for(int i = 0; i < program.Length; i++)
		{
			if(program[i].SprawdźPoprawność() == false)
				return false;
		}

		for(int i = 0; i < program.Length; i++)
		{
			for(int j = i+1; j<program.Length; j++)
			{
				if((program[i].ssg == program[j].ssg) && (program[i].szk == program[j].szk))
					return false;
			}
		}

		return true;
	}


	// zwraca odpowiednią instrukcję na podstawie obecnego stanu głowicy i wartości na taśmie
	public Czwórka ZnajdźOdpowiedniąInstrukcję(char stanGłowicy, char wartośćNaTaśmie)
	{
		if(program == null)
			throw new BrakProgramuException();
			
		// Returns the first match; the exception for no match is what Maszyna treats as the
		// program halting.
		for(int i = 0; i < program.Length; i++)
		{
			if((stanGłowicy == program[i].ssg) && (wartośćNaTaśmie == program[i].szk))
			{
				return program[i];
			}
		}

		throw new NieZnalezionoInstrukcjiException();
	}

	public static Czwórka ParsujLinię(string linia)
	{
		// Any line not exactly four characters long, an empty one included, rejects the whole
		// file.
		if(linia.Length != 4)
			throw new LiniaProgramuNieJestPoprawna();

		var instrukcja = new Czwórka(linia[0], linia[1], linia[2], linia[3]);
		if(instrukcja.SprawdźPoprawność() == false)
			throw new LiniaProgramuNieJestPoprawna();

		return instrukcja;
	}

	public static Program WczytajProgram(string ścieżkaPliku)
	{
		var linie = System.IO.File.ReadAllLines(ścieżkaPliku);
		Czwórka[] instrukcje = new Czwórka[linie.Length];

		for(int i = 0; i < linie.Length; i++)
		{
			instrukcje[i] = ParsujLinię(linie[i]);
		}

		if(SprawdźPoprawnośćProgramu(instrukcje) == false)
			throw new ProgramNieJestPoprawnyException();


		return new Program(instrukcje);
	}
};
