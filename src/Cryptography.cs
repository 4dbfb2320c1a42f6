/*
 * Masks an int: Encrypt XORs then subtracts, and Decrypt adds then XORs, undoing the steps in
 * reverse.
 */
using UnityEngine;

public static class Cryptography
{
	private static int KEY_PRIMARY = 765;
	private static int KEY_SECONDARY = 65378;

	public static int Encrypt(int num)
	{
		int temp = num ^ KEY_PRIMARY;
		temp -= KEY_SECONDARY;
		
		return temp;
	}

	public static int Decrypt(int num)
	{
		int temp = num + KEY_SECONDARY;
		temp ^= KEY_PRIMARY;
		
		return temp;
	}
}
