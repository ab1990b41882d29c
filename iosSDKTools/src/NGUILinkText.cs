/*
 * Component that only carries a link text string for other code.
 */
using UnityEngine;

public class NGUILinkText : MonoBehaviour {
	public string linkText;

}
