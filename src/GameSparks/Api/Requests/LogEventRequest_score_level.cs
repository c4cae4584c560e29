/*
 * Plain-only request for the "score_level" event: a GSData object under "list_score" plus a
 * numeric "level". No challenge form exists for this event.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_score_level : GSTypedRequest<LogEventRequest_score_level, LogEventResponse>
	{
		public LogEventRequest_score_level() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "score_level");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_score_level Set_list_score( GSData value )
		{
			// The GSData is attached as one nested object under list_score.
			request.AddObject("list_score", value);
			return this;
		}
		
		public LogEventRequest_score_level Set_level( long value )
		{
			request.AddNumber("level", value);
			return this;
		}
	}
}
