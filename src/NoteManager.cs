/*
 * Declares an empty NoteManager class with only a parameterless constructor.
 */
using UnityEngine;

public class NoteManager
{
	public NoteManager ()
	{
	}
}
