/*
 * Plain and challenge requests for the "GFF" event, each carrying one string field, "facebook_id".
 * Both write the event key in the constructor and accept the id through a chaining setter.
 * BuildResponse turns the reply into a LogEventResponse or a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GFF : GSTypedRequest<LogEventRequest_GFF, LogEventResponse>
	{
		public LogEventRequest_GFF() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GFF");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_GFF Set_facebook_id( string value )
		{
			// The value is added exactly as passed, with no check here for null or empty text.
			request.AddString("facebook_id", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_GFF : GSTypedRequest<LogChallengeEventRequest_GFF, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GFF() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GFF");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		/// <summary>
		/// The challenge id is a separate key beside facebook_id, so the two setters can be called
		/// in either order.
		/// </summary>
		public LogChallengeEventRequest_GFF SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_GFF Set_facebook_id( string value )
		{
			request.AddString("facebook_id", value);
			return this;
		}
	}
}
