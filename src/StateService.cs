/*
 * Static entry points: user name and sign-in state come from the registered facade instance, and
 * clearCache empties the cache shared by all state requests.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using DeepThought;
using System.Security.Cryptography;

public class StateService
{
	public static string Username
	{
		get
		{
			return Facades<LEGOIDFacade>.Instance.Username;
		}
	}
	public static bool IsSignedIn
	{
		get
		{
			return Facades<LEGOIDFacade>.Instance.isSignedIn;
		}
	}
	public StateService ()
	{
	}

	public static void clearCache ()
	{
		AStateServiceRequest.clearCache ();	
	}
}
