/*
 * Typed requests that send the "analytic" event with an optional GSData payload under "data". The
 * plain form is sent as a LogEventRequest. The challenge form is sent as a
 * LogChallengeEventRequest and can also name the challenge instance it belongs to. Setters return
 * the request so calls can be chained.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_analytic : GSTypedRequest<LogEventRequest_analytic, LogEventResponse>
	{
		public LogEventRequest_analytic() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "analytic");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// The as cast passes null to the constructor, instead of throwing, when the reply is
			// not a GSData.
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_analytic Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_analytic : GSTypedRequest<LogChallengeEventRequest_analytic, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_analytic() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "analytic");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_analytic SetChallengeInstanceId( string challengeInstanceId )
		{
			// challengeInstanceId is an ordinary top-level field, so it may be set before or after
			// the data payload.
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_analytic Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
}
