/*
 * Time display styles: full date with time, or the time of day only.
 */
namespace GARVONO
{
	public enum JALMEVIOTimeStyle
	{
		DateAndTime,
		TimeOfDay
	}
}
