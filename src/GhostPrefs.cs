/*
 * Static wrappers that forward each read, write and key check to CryptoPlayerPrefs with the same
 * key and default. This lets callers such as BuyAdventure use one name for stored preferences. No
 * instance is needed.
 */
using UnityEngine;

public class GhostPrefs : MonoBehaviour
{
	public static string GetString( string key, string defaultValue = null )
	{
		return CryptoPlayerPrefs.GetString( key, defaultValue );
	}
	
	public static void SetString( string key, string value )
	{
		CryptoPlayerPrefs.SetString( key, value );
	}
	
	public static float GetFloat( string key, float defaultValue = 0f )
	{
		return CryptoPlayerPrefs.GetFloat( key, defaultValue );
	}
	
	public static void SetFloat( string key, float value )
	{
		CryptoPlayerPrefs.SetFloat( key, value );
	}
	
	public static int GetInt( string key, int defaultValue = 0 )
	{
		return CryptoPlayerPrefs.GetInt( key, defaultValue );
	}
	
	public static void SetInt( string key, int value )
	{
		CryptoPlayerPrefs.SetInt( key, value );
	}
	
	public static bool HasKey( string key )
	{
		return CryptoPlayerPrefs.HasKey( key );
	}
}
