/*
 * Modes for a native iOS date and time picker.
 */
using UnityEngine;
/// <summary>
/// Starts at 1, so a zero value names no mode.
/// </summary>
public enum IOSDateTimePickerMode
{
	Time 		= 1,
	Date        = 2,
	DateAndTime = 3,
	CountdownTimer = 4
}
