/*
 * Inspector-set title and description strings for a fact's opened and closed states.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class Fact : MonoBehaviour
{
	[Header("Opened")]
	public string TitleOpened;
	public string DescriptionOpened;

	[Space(5)]
	[Header("Closed")]
	public string TitleClosed;
	public string DescriptionClosed;
}
