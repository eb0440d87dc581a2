using System;

namespace PlayHaven{
/// <summary>
/// Message that is passed to various handlers when a purchase needs to be resolved.
/// </summary>
public enum PurchaseResolution {
	/// <summary>
	/// Buy is 0, so a default-initialised resolution means Buy; set the value explicitly before
	/// reporting a purchase.
	/// </summary>
	Buy,
	Cancel,
	/// <summary>
	/// Error is kept apart from Cancel so handlers can tell a failed purchase from a declined one.
	/// </summary>
	Error
}

/// <summary>
/// Handler used to track badge updates.
/// </summary>
public delegate void BadgeUpdateHandler (int requestId, String badge);

/// <summary>
/// Handler used to track the presentation of a content unit.
/// </summary>
public delegate void DidDisplayContentHandler (int requestId);

/// <summary>
/// Handler used to track the dismissal of a content unit.
/// </summary>
public delegate void DismissHandler (int requestId, DismissType dismissType);

/// <summary>
/// Handler used to track communication errors.
/// </summary>
public delegate void ErrorHandler (int requestId, Error error);

/// <summary>
/// Handler used to track that a purchase can be made.
/// </summary>
public delegate void PurchasePresentedTriggerHandler (int requestId, Purchase purchase);

/// <summary>
/// Handler used to track that a request completed successfully.
/// </summary>
public delegate void RequestCompletedHandler (int requestId);

/// <summary>
/// Handler used to track that a reward was triggered.
/// </summary>
public delegate void RewardTriggerHandler (int requestId, Reward reward);

/// <summary>
/// Handler used for generic dismissals.
/// </summary>
public delegate void SimpleDismissHandler ();

/// <summary>
/// Handler used to track that a request was successful.
/// </summary>
public delegate void SuccessHandler (int requestId);

/// <summary>
/// Handler used to track that a request will be made to display content
/// </summary>
public delegate void WillDisplayContentHandler (int requestId);

/// <summary>
/// The reason why a content unit was dismissed.
/// </summary>
public enum DismissType {
	/// <summary>
	/// Unknown is 0 and is the default for an unset dismissal reason; the other members follow as 1
	/// to 4.
	/// </summary>
	Unknown,
	PHPublisherContentUnitTriggeredDismiss,
	PHPublisherNativeCloseButtonTriggeredDismiss,
	PHPublisherApplicationBackgroundTriggeredDismiss,
	PHPublisherNoContentTriggeredDismiss
}


} // end PlayHaven namespace
