/*
 * Collects every MonoBehaviour that can be cast to T, optionally including inactive ones. Objects
 * that do not match are skipped, and finding none gives an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InterfaceHelper {
	// インターフェース T を実装している MonoBehaviour を集める
	public static T[] FindObjects<T>( bool includeInactive ) where T : class {
		List<T> result = new List<T>();
		foreach( Object o in Object.FindObjectsOfType(typeof(MonoBehaviour), includeInactive) ) {
			T found = o as T;
			if ( found != null ) {
				result.Add(found);
			}
		}
		return result.ToArray();
	}
}
