/*
 * Holds one table row: a byte ID and three link strings.
 */
using UnityEngine;

public class LinkData {

	public byte ID;
	public string Link_URL_1;
	public string Link_URL_2;
	public string Link_URL_FB;
}
