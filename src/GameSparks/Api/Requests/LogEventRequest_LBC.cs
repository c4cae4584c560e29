/*
 * Requests for the "LBC" event, whose payload is one GSData object under "data". The plain form is
 * a LogEventRequest. The challenge form is a LogChallengeEventRequest that may also name a
 * challenge instance.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_LBC : GSTypedRequest<LogEventRequest_LBC, LogEventResponse>
	{
		public LogEventRequest_LBC() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "LBC");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// Wraps the raw reply in a LogEventResponse; a reply that is not a GSData becomes null
			// through the as cast.
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_LBC Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_LBC : GSTypedRequest<LogChallengeEventRequest_LBC, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_LBC() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "LBC");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_LBC SetChallengeInstanceId( string challengeInstanceId )
		{
			// Without this call the challenge form carries only the event key and any data.
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_LBC Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
}
