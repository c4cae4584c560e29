/*
 * Requests for the "GLL" event, whose only payload is the numeric "level". The plain and challenge
 * forms differ in their base request type, in the extra challengeInstanceId setter, and in the
 * response class that BuildResponse creates.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GLL : GSTypedRequest<LogEventRequest_GLL, LogEventResponse>
	{
		public LogEventRequest_GLL() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GLL");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_GLL Set_level( long value )
		{
			request.AddNumber("level", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_GLL : GSTypedRequest<LogChallengeEventRequest_GLL, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GLL() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GLL");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// If the reply is not a GSData, the as cast passes null to the response constructor
			// instead of throwing.
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_GLL SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_GLL Set_level( long value )
		{
			request.AddNumber("level", value);
			return this;
		}
	}
}
