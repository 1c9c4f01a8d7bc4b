/*
 * Result values for a social operation: success, unavailable, or error.
 */
namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success,
		NotAvailable,
		Error,
	};
}
