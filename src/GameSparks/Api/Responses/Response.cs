/*
 * Typed readers over leaderboard replies and one server-pushed script message. Entry classes wrap
 * a single row and read custom fields by key. Each response class adds properties that turn the
 * reply's data, first and last lists into enumerables of those entry types. ScriptMessage_TGSM
 * registers a factory in the shared handler table when the class first loads, and passes each
 * created message to one static listener.
 */
using System;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
namespace GameSparks.Api.Responses{
/// <summary>
/// One TLBBC row; adds trophies and COUNTRY to the fields inherited from the base row type.
/// </summary>
public class _LeaderboardEntry_TLBBC : LeaderboardDataResponse._LeaderboardData
{
	public _LeaderboardEntry_TLBBC(GSData data) : base(data){}
	/// <summary>
	/// Nullable, so callers must handle a row that has no number.
	/// </summary>
	public long? trophies{
		get{return response.GetNumber("trophies");}
	}
	
	public string COUNTRY{
		get{return response.GetString("COUNTRY");}
	}
}
}


namespace GameSparks.Api.Responses{
public class LeaderboardDataResponse_TLBBC : LeaderboardDataResponse
{
	public LeaderboardDataResponse_TLBBC(GSData data) : base(data){}
	/// <summary>
	/// Each read builds a new enumerable, and the lambda wraps every GSData element as a
	/// _LeaderboardEntry_TLBBC.
	/// </summary>
	public GSEnumerable<_LeaderboardEntry_TLBBC> Data_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBBC> First_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBBC> Last_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
}
}

namespace GameSparks.Api.Responses{




/// <summary>
/// Same three accessors as the data reply, reading the same keys from the around-me reply.
/// </summary>
public class AroundMeLeaderboardResponse_TLBBC : AroundMeLeaderboardResponse
{
	public AroundMeLeaderboardResponse_TLBBC(GSData data) : base(data){}
	public GSEnumerable<_LeaderboardEntry_TLBBC> Data_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBBC> First_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBBC> Last_TLBBC{
		get{return new GSEnumerable<_LeaderboardEntry_TLBBC>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_TLBBC(data); } );}
	}
}
}

namespace GameSparks.Api.Responses{

/// <summary>
/// A TLBG row carries only trophies, with no COUNTRY.
/// </summary>
public class _LeaderboardEntry_TLBG : LeaderboardDataResponse._LeaderboardData
{
	public _LeaderboardEntry_TLBG(GSData data) : base(data){}
	public long? trophies{
		get{return response.GetNumber("trophies");}
	}
}
}


namespace GameSparks.Api.Responses{



public class LeaderboardDataResponse_TLBG : LeaderboardDataResponse
{
	public LeaderboardDataResponse_TLBG(GSData data) : base(data){}
	public GSEnumerable<_LeaderboardEntry_TLBG> Data_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBG> First_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBG> Last_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
}
}

namespace GameSparks.Api.Responses{





public class AroundMeLeaderboardResponse_TLBG : AroundMeLeaderboardResponse
{
	public AroundMeLeaderboardResponse_TLBG(GSData data) : base(data){}
	public GSEnumerable<_LeaderboardEntry_TLBG> Data_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBG> First_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
	public GSEnumerable<_LeaderboardEntry_TLBG> Last_TLBG{
		get{return new GSEnumerable<_LeaderboardEntry_TLBG>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_TLBG(data); } );}
	}
}
}
namespace GameSparks.Api.Messages {

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class ScriptMessage_TGSM : ScriptMessage
{
	public ScriptMessage_TGSM(GSData data) : base(data){}
	/// <summary>
	/// One static delegate is shared by all instances; assigning it replaces earlier handlers,
	/// while += adds one.
	/// </summary>
	public static Action<ScriptMessage_TGSM> Listener;

	/// <summary>
	/// A static constructor runs only on first use of the class, so this handler is registered only
	/// after code touches ScriptMessage_TGSM, for example by setting Listener.
	/// </summary>
	static ScriptMessage_TGSM(){
		handlers.Add(".ScriptMessage_TGSM", Create);
	}

	private static ScriptMessage_TGSM Create(GSData data) {
		var ret = new ScriptMessage_TGSM(data);
		return ret;
	}

	/// <summary>
	/// Does nothing when no listener is set.
	/// </summary>
	public override void NotifyListeners() {
		if (Listener != null) {
			Listener(this);
		}
	}
}

}
