/*
 * Property attribute that matches only int values, marking channel index fields.
 */
using UnityEngine;

public class ChannelSelectorAttribute : PropertyAttribute
{
	public override bool Match(object obj)
	{
		return obj is int;
	}
}
