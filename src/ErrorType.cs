/// <summary>
/// Error kinds for a failed purchase and a failed restoration.
/// </summary>
public enum ErrorType {
	PurchaseFailed,
	RestorationFailed
}
