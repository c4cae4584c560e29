/*
 * Typed request builders for custom backend events and one leaderboard. Each class fixes its event
 * key or leaderboard short code in its constructor. It exposes chainable setters that add named
 * fields to the request payload held by the base class, and overrides BuildResponse to wrap the
 * server reply in the matching response type. Plain log-event and challenge log-event classes come
 * in pairs with the same fields, and the challenge form adds a challenge instance id. Setters may
 * be called in any order, and a field whose setter is never called is left out of the payload.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
/// <summary>
/// Logs the score_level event inside a challenge, carrying a score object and a level number.
/// </summary>
public class LogChallengeEventRequest_score_level : GSTypedRequest<LogChallengeEventRequest_score_level, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_score_level() : 
			base("LogChallengeEventRequest")
	{
		// The key is set here and has no setter, so every instance of this class logs the same
		// event.
		request.AddString("eventKey", "score_level");
	}
	
	/// <summary>
	/// Returns this so calls chain, for example new
	/// LogChallengeEventRequest_score_level().SetChallengeInstanceId(id).Set_level(3), which adds
	/// challengeInstanceId and level to the payload.
	/// </summary>
	public LogChallengeEventRequest_score_level SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
	/// <summary>
	/// The whole GSData goes under the single key list_score as a nested object and is not
	/// flattened into separate fields.
	/// </summary>
	public LogChallengeEventRequest_score_level Set_list_score(GSData value)
	{
		request.AddObject("list_score", value);
		return this;
	}
	
	/// <summary>
	/// Sent as a number; an int argument widens to long, so any int level is accepted.
	/// </summary>
	public LogChallengeEventRequest_score_level Set_level(long value)
	{
		request.AddNumber("level", value);
		return this;
	}
	
	/// <summary>
	/// Runs on the raw server reply; casting it to GSData lets the generic challenge-event response
	/// type read it.
	/// </summary>
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogChallengeEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Logs SPO outside any challenge; it carries the same player_data field as
/// LogChallengeEventRequest_SPO but has no challenge id.
/// </summary>
public class LogEventRequest_SPO : GSTypedRequest<LogEventRequest_SPO, LogEventResponse>
{
	public LogEventRequest_SPO() : 
			base("LogEventRequest")
	{
		request.AddString("eventKey", "SPO");
	}
	
	/// <summary>
	/// player_data is sent as one nested object under that key.
	/// </summary>
	public LogEventRequest_SPO Set_player_data(GSData value)
	{
		request.AddObject("player_data", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Challenge form of SPO; SetChallengeInstanceId links the event to a challenge instance.
/// </summary>
public class LogChallengeEventRequest_SPO : GSTypedRequest<LogChallengeEventRequest_SPO, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_SPO() : 
			base("LogChallengeEventRequest")
	{
		request.AddString("eventKey", "SPO");
	}
	
	public LogChallengeEventRequest_SPO SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
	public LogChallengeEventRequest_SPO Set_player_data(GSData value)
	{
		request.AddObject("player_data", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogChallengeEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Logs TLB with a trophy count and two location strings; each setter writes only its own key.
/// </summary>
public class LogEventRequest_TLB : GSTypedRequest<LogEventRequest_TLB, LogEventResponse>
{
	public LogEventRequest_TLB() : 
			base("LogEventRequest")
	{
		request.AddString("eventKey", "TLB");
	}
	
	public LogEventRequest_TLB Set_trophies(long value)
	{
		request.AddNumber("trophies", value);
		return this;
	}
	/// <summary>
	/// COUNTRY keeps this exact upper-case spelling because the leaderboard entry reader in the
	/// responses reads the same key.
	/// </summary>
	public LogEventRequest_TLB Set_COUNTRY(string value)
	{
		request.AddString("COUNTRY", value);
		return this;
	}
	public LogEventRequest_TLB Set_CITY(string value)
	{
		request.AddString("CITY", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Challenge form of TLB with the same three fields plus the challenge id.
/// </summary>
public class LogChallengeEventRequest_TLB : GSTypedRequest<LogChallengeEventRequest_TLB, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_TLB() : 
			base("LogChallengeEventRequest")
	{
		request.AddString("eventKey", "TLB");
	}
	
	public LogChallengeEventRequest_TLB SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
	public LogChallengeEventRequest_TLB Set_trophies(long value)
	{
		request.AddNumber("trophies", value);
		return this;
	}
	
	public LogChallengeEventRequest_TLB Set_COUNTRY(string value)
	{
		request.AddString("COUNTRY", value);
		return this;
	}
	
	public LogChallengeEventRequest_TLB Set_CITY(string value)
	{
		request.AddString("CITY", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogChallengeEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Logs UDR with one nested data object.
/// </summary>
public class LogEventRequest_UDR : GSTypedRequest<LogEventRequest_UDR, LogEventResponse>
{
	public LogEventRequest_UDR() : 
			base("LogEventRequest")
	{
		request.AddString("eventKey", "UDR");
	}
	
	public LogEventRequest_UDR Set_data(GSData value)
	{
		request.AddObject("data", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Challenge form of UDR; same data field plus the challenge id.
/// </summary>
public class LogChallengeEventRequest_UDR : GSTypedRequest<LogChallengeEventRequest_UDR, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_UDR() : 
			base("LogChallengeEventRequest")
	{
		request.AddString("eventKey", "UDR");
	}
	
	public LogChallengeEventRequest_UDR SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
	public LogChallengeEventRequest_UDR Set_data(GSData value)
	{
		request.AddObject("data", value);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LogChallengeEventResponse((GSData)response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Reads rows of the TLBBC leaderboard and returns LeaderboardDataResponse_TLBBC, whose rows expose
/// trophies and COUNTRY.
/// </summary>
public class LeaderboardDataRequest_TLBBC : GSTypedRequest<LeaderboardDataRequest_TLBBC, LeaderboardDataResponse_TLBBC>
{
	public LeaderboardDataRequest_TLBBC() : 
			base("LeaderboardDataRequest")
	{
		request.AddString("leaderboardShortCode", "TLBBC");
	}
	
	public LeaderboardDataRequest_TLBBC SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetEntryCount(long entryCount)
	{
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetFriendIds(List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
	/// <summary>
	/// Sent as a number; the reply's First_TLBBC and Last_TLBBC read the lists stored under first
	/// and last.
	/// </summary>
	public LeaderboardDataRequest_TLBBC SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
	/// <summary>
	/// Of the two TLBBC requests, only this one offers an offset.
	/// </summary>
	public LeaderboardDataRequest_TLBBC SetOffset(long offset)
	{
		request.AddNumber("offset", offset);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetTeamIds(List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
	public LeaderboardDataRequest_TLBBC SetTeamTypes(List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
	
	/// <summary>
	/// Builds the TLBBC-specific response so callers get typed row accessors instead of raw data.
	/// </summary>
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		return new LeaderboardDataResponse_TLBBC(response);
	}
};
}

namespace GameSparks.Api.Requests{
/// <summary>
/// Around-me form of the TLBBC read; it has no SetChallengeInstanceId or SetOffset.
/// </summary>
public class AroundMeLeaderboardRequest_TLBBC : GSTypedRequest<AroundMeLeaderboardRequest_TLBBC, AroundMeLeaderboardResponse_TLBBC>
{
	public AroundMeLeaderboardRequest_TLBBC() : 
			base("AroundMeLeaderboardRequest")
	{
		request.AddString("leaderboardShortCode", "TLBBC");
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetEntryCount(long entryCount)
	{
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetFriendIds(List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetTeamIds(List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
	public AroundMeLeaderboardRequest_TLBBC SetTeamTypes(List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
	
	protected override GSTypedResponse BuildResponse(GSObject response)
	{
		// Returns the around-me TLBBC reply type, which shares its entry class with the data
		// reply.
		return new AroundMeLeaderboardResponse_TLBBC(response);
	}
};
}
