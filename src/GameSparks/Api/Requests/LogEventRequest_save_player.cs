/*
 * Requests for the "save_player" event, which carry a player record as separate top-level fields.
 * The fields are the strings facebook_id, facebook_name and username, three long bonus counts, a
 * bonus_message string, a numeric level and a facebook_friend string. The plain and challenge
 * classes expose the same setters; the challenge class adds challengeInstanceId and builds a
 * LogChallengeEventResponse. Each setter writes one key and returns the request, so a save is
 * built as one chain before sending.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_save_player : GSTypedRequest<LogEventRequest_save_player, LogEventResponse>
	{
		public LogEventRequest_save_player() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "save_player");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse (response as GSData);
		}
		
		/// <summary>
		/// Fields that are never set are simply absent from the request; nothing here fills in
		/// defaults, so a partial chain sends only the keys it touched.
		/// </summary>
		public LogEventRequest_save_player Set_facebook_id( string value )
		{
			request.AddString("facebook_id", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_facebook_name( string value )
		{
			request.AddString("facebook_name", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_username( string value )
		{
			request.AddString("username", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_bonus_hint( long value )
		{
			// bonus_hint, bonus_random and bonus_energy are all sent as long numbers, and an int
			// argument widens implicitly.
			request.AddNumber("bonus_hint", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_bonus_random( long value )
		{
			request.AddNumber("bonus_random", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_bonus_energy( long value )
		{
			request.AddNumber("bonus_energy", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_bonus_message( string value )
		{
			// bonus_message is a string, unlike the three numeric bonus fields beside it.
			request.AddString("bonus_message", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_level( long value )
		{
			request.AddNumber("level", value);
			return this;
		}
		
		public LogEventRequest_save_player Set_facebook_friend( string value )
		{
			request.AddString("facebook_friend", value);
			return this;
		}
	}
	
	public class LogChallengeEventRequest_save_player : GSTypedRequest<LogChallengeEventRequest_save_player, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_save_player() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "save_player");
		}

		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// The challenge form builds a LogChallengeEventResponse, not the LogEventResponse
			// built by the plain form above.
			return new LogChallengeEventResponse (response as GSData);
		}
		
		public LogChallengeEventRequest_save_player SetChallengeInstanceId( string challengeInstanceId )
		{
			// challengeInstanceId sits beside the player fields at the top level, so it can be set
			// before or after them.
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_facebook_id( string value )
		{
			request.AddString("facebook_id", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_facebook_name( string value )
		{
			request.AddString("facebook_name", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_username( string value )
		{
			request.AddString("username", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_bonus_hint( long value )
		{
			request.AddNumber("bonus_hint", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_bonus_random( long value )
		{
			request.AddNumber("bonus_random", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_bonus_energy( long value )
		{
			request.AddNumber("bonus_energy", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_bonus_message( string value )
		{
			request.AddString("bonus_message", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_level( long value )
		{
			// The key and type match the plain form's level setter, so both forms send identical
			// fields for identical setters.
			request.AddNumber("level", value);
			return this;
		}
		
		public LogChallengeEventRequest_save_player Set_facebook_friend( string value )
		{
			request.AddString("facebook_friend", value);
			return this;
		}
	}
}
