/*
 * Sign-in returns a bool result, and sign-out returns nothing to the caller.
 */
using UnityEngine;

public interface ISignInOut
{
	bool signIn();
	void signOut();
}
