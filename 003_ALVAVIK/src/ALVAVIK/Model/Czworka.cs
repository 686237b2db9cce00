/*
 * Holds one instruction as four characters: current head state, symbol read, symbol to write or a
 * move, next head state. Validation demands lowercase states and uppercase symbols, so the move
 * letters L and R pass too.
 */
namespace Turing.Model;

public class Czwórka
{
	public char ssg; // stan strzałki głowicy
	public char szk; // symbol znaku na kasecie
	public char nzk; // nowy znak na kasecie
	public char nsg; // nowy stan głowicy

	public Czwórka(char ssg, char szk, char nzk, char nsg)
	{
		this.ssg = ssg;
		this.szk = szk;
		this.nzk = nzk;
		this.nsg = nsg;
	}

	public static bool SprawdźPoprawnośćInstrukcji(Czwórka instrukcja)
	{
		if(char.IsLower(instrukcja.ssg) == false)
			return false;
		if(char.IsUpper(instrukcja.szk) == false)
			return false;
		if(char.IsUpper(instrukcja.nzk) == false)
			return false;
		if(char.IsLower(instrukcja.nsg) == false)
			return false;

		return true;
	}
	public bool SprawdźPoprawność() => SprawdźPoprawnośćInstrukcji(this);

	/// <summary>
	/// Gives the source line form back, e.g. qABr.
	/// </summary>
	public override string ToString() => ssg.ToString() + szk.ToString() + nzk.ToString() + nsg.ToString();
}
