/*
 * Exception types for the machine; every one except LiniaProgramuNieJestPoprawna derives from
 * TuringException, which lets callers catch all the others with one handler.
 */
using System;

namespace Turing.Model;

// klasa bazowa dla innych wyjątków
public class TuringException : Exception
{
	public TuringException(string? message = null) : base(message) {}
}

// wyjątki konkretne
public class LiniaProgramuNieJestPoprawna : Exception { }
public class NieZnalezionoInstrukcjiException : TuringException { }
public class WyjściePozaTaśmęException : TuringException { }
public class ProgramNieJestPoprawnyException : TuringException { }
public class StanGłowicyNieJestPoprawnyException : TuringException { }
public class BrakProgramuException : TuringException { }
