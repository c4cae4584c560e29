/*
 * Small shared helpers.
 */
using System;

public class CommonFunction {

	/// <summary>
	/// Returns true if value is in the array, compared by string equality.
	/// </summary>
	public static bool checkArrayContainString(string[] array, string value){
		return Array.IndexOf (array, value) >= 0;
	}
}
