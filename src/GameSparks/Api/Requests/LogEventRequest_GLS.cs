/*
 * Requests for the "GLS" event, carrying a numeric "level" and an optional GSData object under
 * "data". The LogEventRequest form stands alone, while the LogChallengeEventRequest form also
 * takes a challenge instance id. Because the setters return the request, a call reads like new
 * LogEventRequest_GLS().Set_level(3).Set_data(d).
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GLS : GSTypedRequest<LogEventRequest_GLS, LogEventResponse>
	{
		public LogEventRequest_GLS() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GLS");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_GLS Set_level( long value )
		{
			// The level is sent as a long number; an int argument widens to long implicitly
			// without loss.
			request.AddNumber("level", value);
			return this;
		}
		
		public LogEventRequest_GLS Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_GLS : GSTypedRequest<LogChallengeEventRequest_GLS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GLS() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GLS");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_GLS SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_GLS Set_level( long value )
		{
			request.AddNumber("level", value);
			return this;
		}
		
		public LogChallengeEventRequest_GLS Set_data( GSData value )
		{
			// The GSData object is added whole under the single key "data", beside level rather
			// than merged into the top-level fields.
			request.AddObject("data", value);
			return this;
		}
	}
}
