/*
 * Analytics event logging by event ID alone, with one named parameter, or with a parameter
 * dictionary.
 */
using System.Collections.Generic;

namespace Toolbox.Interface
{
	public interface IGoogleAnalyticsService
	{
		void LogEvent(string eventId);
		void LogEvent(string eventId, string paramName, string value);
		void LogEvent(string eventId, IDictionary<string, string> parameters);
	}
}
