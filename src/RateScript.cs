/*
 * Empty component whose constructor does nothing.
 */
using UnityEngine;

public class RateScript : MonoBehaviour
{
	public RateScript()
	{
	}
}
