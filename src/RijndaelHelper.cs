using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RijndaelHelper
{
	public static RijndaelHelper Instance;
	public string Decrypt(string cipherText) { return default; }
	public string Encrypt(string plainText) { return default; }
}
