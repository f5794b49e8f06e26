/*
 * Checks edited text from UI fields and collects errors. Call Start before each round of checks to
 * clear the errors and the change flag. Each Validate method then parses its text, records any
 * error, sets hasChanges when the result differs from the previous value, and returns the value to
 * store. Text that fails to parse returns the previous value, while a value out of range is still
 * returned, so callers must check IsValid before using it.
 */
using UnityEngine;
using System;
using Renromex;
using System.Collections.Generic;


public class DataValidationError
{
	public string fieldName;
	public string errorMessage;
}

public class DataValidator {

	public bool 	hasChanges;
	public List<DataValidationError> errors = new List<DataValidationError>();

	public void Start()
	{
		errors.Clear();
		hasChanges = false;
	}

	/// <summary>
	/// Every error also sets hasChanges, so an invalid edit counts as a change.
	/// </summary>
	public void AddErr(string fieldName, string errMsg)
	{
		hasChanges = true;
		DataValidationError e = new DataValidationError();
		e.fieldName = fieldName;
		e.errorMessage = errMsg;
		errors.Add(e);
	}

	public bool IsValid()
	{
		return (errors.Count == 0);
	}

	public string GetErrorMsg()
	{
		string msg = string.Empty;
		foreach(DataValidationError e in errors)
		{
			msg += e.fieldName + ": " + e.errorMessage + "\n";
		}
		return msg;
	}

	public string ValidateString(string fieldName, string prevValue, string value, int minLength)
	{
		// A string that is too short is reported but still returned.
		if(value.Length < minLength)
		{
			AddErr(fieldName, "Min string length is " + minLength);
		}

		// A null previous value always counts as a change.
		if(prevValue == null || !prevValue.Equals(value))
		{
			hasChanges = true;
		}
		return value;
	}

	public string ValidateColor(string fieldName, string prevValue, string value)
	{
		// Expects exactly six hex digits with no leading #, e.g. FF00FF. At most one "Only Hex"
		// error is added, at the first bad character.
		if(value.Length != 6)
		{
			AddErr(fieldName, "Must be 6 characters e.g FF00FF");
		}
		else
		{
			for(int i = 0; i < 6; i++)
			{
				char c = value[i];
				if(!((c >= '0' && c <= '9') || 
					(c >= 'a' && c <= 'f') || 
					(c >= 'A' && c <= 'F')))
				{
					AddErr(fieldName, "Only Hex values supported");
					break;
				}
			}
		}

		if(prevValue == null || !prevValue.Equals(value))
		{
			hasChanges = true;
		}

		return value;
	}

	public DateTime ValidateDate(string fieldName, DateTime prevValue, string value)
	{
		DateTime parsedDate;
		if(DateTime.TryParse(value, out parsedDate))
		{
			if(prevValue != parsedDate)
			{
				hasChanges = true;
			}
			return parsedDate;
		}
		else
		{
			AddErr(fieldName, "Invalid date format " + value);
			return prevValue;
		}
	}

	public int ValidateInt(string fieldName, int prevValue, string value, int minValue = int.MinValue, int maxValue = int.MaxValue)
	{
		int parsedInt;
		if(int.TryParse(value, out parsedInt))
		{
			// The bounds are inclusive and default to the whole int range, so without them only
			// format errors can occur. For example, "12" with a maximum of 10 records an error but
			// still returns 12.
			if(parsedInt < minValue)
			{
				AddErr(fieldName, "Min value is " + minValue);
			}
			else if(parsedInt > maxValue)
			{
				AddErr(fieldName, "Max value is " + maxValue);
			}

			if(prevValue != parsedInt)
			{
				hasChanges = true;
			}

			return parsedInt;
		}
		else
		{
			AddErr(fieldName, "Invalid int format " + value);
			return prevValue;
		}
	}

	public float ValidateFloat(string fieldName, float prevValue, string value, float minValue = float.MinValue, float maxValue = float.MaxValue)
	{
		float parsedInt;
		if(float.TryParse(value, out parsedInt))
		{
			if(parsedInt < minValue)
			{
				AddErr(fieldName, "Min value is " + minValue);
			}
			else if(parsedInt > maxValue)
			{
				AddErr(fieldName, "Max value is " + maxValue);
			}

			if(prevValue != parsedInt)
			{
				hasChanges = true;
			}

			return parsedInt;
		}
		else
		{
			AddErr(fieldName, "Invalid float format " + value);
			return prevValue;
		}
	}

	public float ValidatePercent(string fieldName, float prevValue, string value, float minValue = float.MinValue, float maxValue = float.MaxValue)
	{
		// Accepts text with or without a % sign and divides it by 100, so "50%" and "50" both
		// return 0.5. The bounds are given as fractions and shown as percentages in errors, e.g. a
		// maximum of 1 shows as 100%.
		value = value.Replace("%", string.Empty);
		float parsedInt;
		if(float.TryParse(value, out parsedInt))
		{
			parsedInt = parsedInt/100f;
			
			if(parsedInt < minValue)
			{
				AddErr(fieldName, "Min value is " + minValue.ToString("0%"));
			}
			else if(parsedInt > maxValue)
			{
				AddErr(fieldName, "Max value is " + maxValue.ToString("0%"));
			}

			if(prevValue != parsedInt)
			{
				hasChanges = true;
			}
			return parsedInt;
		}
		else
		{
			AddErr(fieldName, "Invalid float format " + value);
			return prevValue;
		}
	}

	public string FormatDate(DateTime dt)
	{
		// The output follows the current culture's short date pattern.
		return dt.ToShortDateString();
	}
}
