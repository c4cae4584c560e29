/*
 * Requests for the "get_list_pack" event that carry no fields beyond the event key. The plain
 * class sends a LogEventRequest. The challenge class sends a LogChallengeEventRequest, which can
 * be tied to one challenge through its instance id.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_get_list_pack : GSTypedRequest<LogEventRequest_get_list_pack, LogEventResponse>
	{
		public LogEventRequest_get_list_pack() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "get_list_pack");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
	}
	
	public class LogChallengeEventRequest_get_list_pack : GSTypedRequest<LogChallengeEventRequest_get_list_pack, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_get_list_pack() : 
				base("LogChallengeEventRequest")
		{
			// Both classes write the same key string, so they name one event in two request forms;
			// the class name itself is never sent.
			request.AddString("eventKey", "get_list_pack");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_get_list_pack SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
	}
}
