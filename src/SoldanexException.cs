/*
 * Turns an NCMB request-timeout exception into a label key; every other message stays unhandled.
 */
using UnityEngine;
using NCMB;

public static class SoldanexException
{
	public static bool TryHandleNcmbException(NCMBException e, out string label)
	{
		if(e.ErrorMessage == "The request timed out")
		{
			label = "Error_TimeOut";
			return true;
		}
		label = string.Empty;
		return false;
	}
}
