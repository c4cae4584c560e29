/*
 * Requests for the "GPD" event with two numeric fields, "p" and "isDownload", both taken as long.
 * The plain and challenge versions share the same setters; the challenge version also binds the
 * event to a challenge instance.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GPD : GSTypedRequest<LogEventRequest_GPD, LogEventResponse>
	{
		public LogEventRequest_GPD() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GPD");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		public LogEventRequest_GPD Set_p( long value )
		{
			request.AddNumber("p", value);
			return this;
		}
		
		public LogEventRequest_GPD Set_isDownload( long value )
		{
			// isDownload is sent as a long number rather than a boolean, and whatever long the
			// caller passes goes out unchanged.
			request.AddNumber("isDownload", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_GPD : GSTypedRequest<LogChallengeEventRequest_GPD, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GPD() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GPD");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_GPD SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		/// <summary>
		/// Each setter writes its own key, so p and isDownload may be set in either order, or left
		/// out entirely.
		/// </summary>
		public LogChallengeEventRequest_GPD Set_p( long value )
		{
			request.AddNumber("p", value);
			return this;
		}
		
		public LogChallengeEventRequest_GPD Set_isDownload( long value )
		{
			request.AddNumber("isDownload", value);
			return this;
		}
	}
}
