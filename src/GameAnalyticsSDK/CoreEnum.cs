/*
 * GameAnalytics enums for error severity, resource flow, progression and gender. Each starts with
 * Undefined, which is therefore its default value.
 */
namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
