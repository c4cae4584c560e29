/*
 * Field-free requests for the "player_data" event, in a plain LogEventRequest form and a
 * LogChallengeEventRequest form. Nothing is added to the request apart from the event key and, for
 * the challenge form, the challenge instance id.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_player_data : GSTypedRequest<LogEventRequest_player_data, LogEventResponse>
	{
		public LogEventRequest_player_data() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "player_data");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// BuildResponse is where the raw GSObject becomes the typed LogEventResponse, via an
			// as cast that yields null for a non-GSData reply.
			return new LogEventResponse (response as GSData);
		}
	}
	
	public class LogChallengeEventRequest_player_data : GSTypedRequest<LogChallengeEventRequest_player_data, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_player_data() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "player_data");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_player_data SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
	}
}
