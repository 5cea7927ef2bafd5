using System;
using System.Text;

/// <summary>
/// Text encoding for files the game writes (Tools.WriteEncryptStringToFile): Base64 of the UTF-8
/// bytes. It hides the text from a casual look; it is not a cipher.
/// </summary>
public static class EncryptTool
{
	public static string Encrypt(string text)
	{
		return text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}
}
