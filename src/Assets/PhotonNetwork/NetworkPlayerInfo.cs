/*
 * Holds a network player's display name, country code and icon.
 */
using UnityEngine;

public class NetworkPlayerInfo
{
	public string DisplayName;
	public string countryCode;
	public Texture2D icon;
}
