/*
 * Holds an HTML string in a public field, also exposed through a plain property.
 */
using UnityEngine;

/// <summary>
///	NGUI HTML  support
/// </summary>
public class NGUIHTML:MonoBehaviour
{
	public string _html = string.Empty;
	
	
	public string html
	{
		set
		{
			_html = value ;
		}
		
		get
		{
			return _html;
		}
	}
}
