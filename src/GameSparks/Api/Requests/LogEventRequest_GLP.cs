/*
 * Payload-free requests for the "GLP" event in plain and challenge forms. Beyond the event key,
 * only the challenge form adds a field, challengeInstanceId.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GLP : GSTypedRequest<LogEventRequest_GLP, LogEventResponse>
	{
		public LogEventRequest_GLP() : 
				base("LogEventRequest")
		{
			// The key is set in the constructor, so every instance is already addressed to GLP
			// before any setter runs or the request is sent.
			request.AddString("eventKey", "GLP");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
	}
	
	public class LogChallengeEventRequest_GLP : GSTypedRequest<LogChallengeEventRequest_GLP, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GLP() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GLP");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_GLP SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
	}
}
