/*
 * Shared iOS helper types: a text input callback, dialog outcomes, gallery image formats and plist
 * value kinds.
 */
using System;
using System.Collections.Generic;

public delegate void InputHandler(string input);

public enum IOSDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
	
}

public enum IOSGalleryLoadImageFormat {
	PNG = 0,
	JPEG = 1
}

public enum ISD_PlistValueTypes {
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
}
