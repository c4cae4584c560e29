/*
 * Typed wrappers for the "OCR" event. Each one sets the event key in its constructor, lets the
 * caller attach a GSData object as "data", and builds its own response type from the reply. Only
 * the challenge wrapper accepts a challengeInstanceId.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_OCR : GSTypedRequest<LogEventRequest_OCR, LogEventResponse>
	{
		public LogEventRequest_OCR() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "OCR");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		/// <summary>
		/// Returning this lets the payload be attached inline, as in new
		/// LogEventRequest_OCR().Set_data(d).
		/// </summary>
		public LogEventRequest_OCR Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_OCR : GSTypedRequest<LogChallengeEventRequest_OCR, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_OCR() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "OCR");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_OCR SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_OCR Set_data( GSData value )
		{
			request.AddObject("data", value);
			return this;
		}
	}
}
