/*
 * Loads the tape and program files, runs the machine until no line matches the current state and
 * symbol, then writes the tape with the state inserted.
 */
namespace MaszynaTuringa;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.WriteLine("Użycie: MaszynaTuringa <plik taśmy> <plik programu> <plik wyjściowy>");
            return;
        }

        try
        {
            Turing maszyna = Turing.Load(args[0], args[1]);
            maszyna.WykonajProgram();
            maszyna.ZapiszStanMaszyny(args[2]);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            // Validation wrappers keep the specific cause as the inner exception.
            if (ex.InnerException != null)
                Console.WriteLine(ex.InnerException.Message);
        }
    }
}
