using UnityEngine;

/// <summary>
/// The supported orientations of UniWebView.
/// </summary>
public enum UniWebViewOrientation {
	
	/// <summary>
	/// The view displayed in portrait orientation.
	/// </summary>
	Portrait,
	
	/// <summary>
	/// The view displayed in landscape orientation.
	/// </summary>
	LandScape
}

/// <summary>
/// The transition from or to certain edge. This is used when showing or hiding an UniWebView.
/// </summary>
public enum UniWebViewTransitionEdge {
	
	/// <summary>
	/// No edge defined.
	/// </summary>
	None,
	
	/// <summary>
	/// Top edge.
	/// </summary>
	Top,
	
	/// <summary>
	/// Left edge.
	/// </summary>
	Left,
	
	/// <summary>
	/// Bottom edge.
	/// </summary>
	Bottom,
	
	/// <summary>
	/// Right edge.
	/// </summary>
	Right
}
