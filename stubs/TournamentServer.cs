// Stand-in for the online tournament service (host api.amazonpinata.com), answered in-process
// through the engine stand-in's web hosts. Its tournaments and prizes come from tournaments.json;
// it keeps players, sessions, one match per tournament and player, scores and awarded prizes.
// Where the host names a stateFile, its tournaments, players and matches are kept there between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine.Networking;

public static class TournamentServer
{
	public const string Host = "api.amazonpinata.com";
	const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4//8/AwAI/AL+p5qgoAAAAABJRU5ErkJggg==";

	public static string gameApiKey;
	public static string stateFile;

	class Tournament
	{
		public string id, title, subtitle, accessKey;
		public DateTime start, end;
		public int attempts;
		public JsonArray prizeBundles;
		public List<(string name, int score)> rivals = new List<(string, int)> ();
		public bool awarded;
	}

	class Player
	{
		public string token, name, publicKey;
	}

	class Match
	{
		public string id;
		public Tournament tournament;
		public Player player;
		public int attemptsRemaining;
		public int? score;
		public List<JsonObject> awarded = new List<JsonObject> ();
	}

	class State
	{
		public List<Tournament> tournaments;
		public List<Player> players;
		public List<Match> matches;
	}

	static List<Tournament> tournaments;
	static JsonObject prizes;
	static List<Player> players;
	static Dictionary<string, (Player player, string key)> sessions;
	static List<Match> matches;
	static readonly JsonSerializerOptions stateOptions = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

	public static void Start ()
	{
		Start (Path.Combine (AppContext.BaseDirectory, "tournaments.json"));
	}

	public static void Start (string dataFile)
	{
		JsonNode data = JsonNode.Parse (File.ReadAllText (dataFile));
		DateTime now = DateTime.UtcNow;
		gameApiKey = (string)data ["gameApiKey"];
		prizes = data ["prizes"].AsObject ();
		players = new List<Player> ();
		sessions = new Dictionary<string, (Player, string)> ();
		matches = new List<Match> ();
		tournaments = data ["tournaments"].AsArray ().Select (t => new Tournament {
			id = (string)t ["id"], title = (string)t ["title"], subtitle = (string)t ["subtitle"], accessKey = (string)t ["accessKey"],
			start = now.AddSeconds ((double)t ["start"]), end = now.AddSeconds ((double)t ["end"]), attempts = (int)t ["attempts"],
			prizeBundles = t ["prizeBundles"].DeepClone ().AsArray (),
			rivals = t ["rivals"].AsArray ().Select (r => ((string)r ["name"], (int)r ["score"])).ToList ()
		}).ToList ();
		if (stateFile != null && File.Exists (stateFile))
		{
			State kept = JsonSerializer.Deserialize<State> (File.ReadAllText (stateFile), stateOptions);
			tournaments = kept.tournaments;
			players = kept.players;
			matches = kept.matches;
		}
		WebHosts.Register (Host, Handle);
	}

	/// <summary>
	/// Writes the tournaments, players and matches to the stateFile, where the host names one.
	/// </summary>
	public static void Save ()
	{
		if (stateFile != null) File.WriteAllText (stateFile, JsonSerializer.Serialize (new State { tournaments = tournaments, players = players, matches = matches }, stateOptions));
	}

	/// <summary>
	/// The tournament organiser's part: the tournament ends now and its prizes are awarded.
	/// </summary>
	public static void End (string tournamentId)
	{
		Tournament t = tournaments.FirstOrDefault (x => x.id == tournamentId);
		if (t == null) return;
		t.end = DateTime.UtcNow.AddSeconds (-1);
		AwardEnded ();
	}

	static void AwardEnded ()
	{
		foreach (Tournament t in tournaments.Where (x => !x.awarded && x.end <= DateTime.UtcNow))
		{
			t.awarded = true;
			List<(Match match, string name, int score)> board = Leaderboard (t);
			foreach (JsonNode bundle in t.prizeBundles)
				for (int rank = (int)bundle ["rankFrom"]; rank <= (int)bundle ["rankTo"] && rank <= board.Count; rank++)
					if (board [rank - 1].match != null)
						foreach (JsonNode prizeId in bundle ["prizeIds"].AsArray ())
							board [rank - 1].match.awarded.Add (new JsonObject { ["awardedPrizeId"] = Guid.NewGuid ().ToString ("N"), ["prizeId"] = (string)prizeId, ["status"] = "UNCLAIMED" });
		}
	}

	static List<(Match match, string name, int score)> Leaderboard (Tournament t)
	{
		return t.rivals.Select (r => ((Match)null, r.name, r.score))
			.Concat (matches.Where (m => m.tournament == t && m.score != null).Select (m => (m, m.player.name, m.score.Value)))
			.OrderByDescending (r => r.Item3).ToList ();
	}

	static HostResponse Reply (int status, JsonNode body)
	{
		return new HostResponse { status = status, body = Encoding.UTF8.GetBytes (body.ToJsonString (new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) };
	}

	static HostResponse Error (int status, string message)
	{
		return Reply (status, new JsonObject { ["message"] = message });
	}

	static long Millis (DateTime d)
	{
		return (long)(d - DateTime.UnixEpoch).TotalMilliseconds;
	}

	static HostResponse Handle (HostRequest r)
	{
		string[] path = r.uri.AbsolutePath.Split ('/', StringSplitOptions.RemoveEmptyEntries).Skip (1).ToArray ();
		Dictionary<string, string> query = r.uri.Query.TrimStart ('?').Split ('&', StringSplitOptions.RemoveEmptyEntries)
			.Select (p => p.Split ('=')).ToDictionary (p => p [0], p => Uri.UnescapeDataString (p.Length > 1 ? p [1] : ""));
		JsonNode body = r.body == null || r.body.Length == 0 ? new JsonObject () : JsonNode.Parse (r.body);
		r.headers.TryGetValue ("x-api-key", out string apiKey);
		string route = r.method + " " + string.Join ("/", path.Select ((p, i) => i % 2 == 1 && path [0] != "players" && p != "claim" ? "*" : p));

		if (route == "GET prize-images/*") return new HostResponse { body = Convert.FromBase64String (BlankPng) };
		if (route == "POST players/register" || route == "POST players/auth")
		{
			if (apiKey != gameApiKey) return Error (403, "Forbidden");
			if (path [1] == "register")
			{
				Player created = new Player { token = Guid.NewGuid ().ToString ("N"), publicKey = (string)body ["publicKey"] };
				players.Add (created);
				return Reply (200, new JsonObject { ["playerToken"] = created.token });
			}
			Player known = players.FirstOrDefault (p => p.token == (string)body ["playerToken"]);
			if (known == null) return Error (403, "Unknown player");
			known.name = (string)body ["playerName"];
			string sessionId = Guid.NewGuid ().ToString ("N");
			sessions [sessionId] = (known, Guid.NewGuid ().ToString ("N"));
			return Reply (200, new JsonObject { ["sessionId"] = sessionId, ["sessionApiKey"] = sessions [sessionId].key });
		}

		r.headers.TryGetValue ("session-Id", out string session);
		if (session == null || !sessions.ContainsKey (session) || (apiKey != sessions [session].key && apiKey != gameApiKey)) return Error (403, "Forbidden");
		Player player = sessions [session].player;
		AwardEnded ();
		DateTime now = DateTime.UtcNow;
		Tournament tournament = path.Length > 1 && path [0].EndsWith ("tournaments") ? tournaments.FirstOrDefault (t => t.id == path [1]) : null;
		Match match = path.Length > 1 && path [0] == "matches" ? matches.FirstOrDefault (m => m.id == path [1] && m.player == player) : null;

		switch (route)
		{
		case "GET tournaments":
		case "GET player-tournaments":
			IEnumerable<Tournament> found = query.TryGetValue ("accessKey", out string key)
				? tournaments.Where (t => t.accessKey == key && t.end > now)
				: tournaments.Where (t => t.accessKey == null || matches.Any (m => m.tournament == t && m.player == player)).Where (t =>
					query.GetValueOrDefault ("filterBy") == "upcoming" ? now < t.start : query.GetValueOrDefault ("filterBy") == "ended" ? t.end <= now : t.start <= now && now < t.end);
			return Reply (200, new JsonObject { ["tournaments"] = new JsonArray (found.Select (t => (JsonNode)new JsonObject { ["tournamentId"] = t.id, ["title"] = t.title }).ToArray ()) });
		case "POST player-tournaments":
			Tournament made = new Tournament { id = Guid.NewGuid ().ToString ("N").Substring (0, 12), title = (string)body ["title"], subtitle = player.name, accessKey = Guid.NewGuid ().ToString ("N").Substring (0, 6).ToUpper (), start = now, end = now.AddDays (1), attempts = 3, prizeBundles = new JsonArray () };
			tournaments.Add (made);
			return Reply (200, new JsonObject { ["tournamentId"] = made.id, ["accessKey"] = made.accessKey });
		case "GET tournaments/*":
		case "GET player-tournaments/*":
			if (tournament == null) return Error (404, "Not found");
			return Reply (200, new JsonObject { ["tournamentId"] = tournament.id, ["title"] = tournament.title, ["subtitle"] = tournament.subtitle, ["dateStart"] = Millis (tournament.start), ["dateEnd"] = Millis (tournament.end), ["prizeBundles"] = tournament.prizeBundles.DeepClone () });
		case "POST tournaments/*/enter":
		case "POST player-tournaments/*/enter":
			if (tournament == null) return Error (404, "Not found");
			if (tournament.accessKey != null && tournament.accessKey != (string)body ["accessKey"]) return Error (403, "Wrong access key");
			if (now < tournament.start || tournament.end <= now) return Error (400, "Tournament is not live");
			Match joined = matches.FirstOrDefault (m => m.tournament == tournament && m.player == player);
			if (joined == null) matches.Add (joined = new Match { id = Guid.NewGuid ().ToString ("N"), tournament = tournament, player = player, attemptsRemaining = tournament.attempts });
			return Reply (200, new JsonObject { ["matchId"] = joined.id, ["attemptsRemaining"] = joined.attemptsRemaining });
		case "GET matches":
			JsonArray mine = new JsonArray (matches.Where (m => m.player == player).Select (m => (JsonNode)new JsonObject { ["matchId"] = m.id, ["tournamentId"] = m.tournament.id, ["attemptsRemaining"] = m.attemptsRemaining }).ToArray ());
			return Reply (200, new JsonObject { ["matches"] = mine, ["playerMatches"] = mine.DeepClone () });
		}

		if (path [0] == "matches" && match == null) return Error (404, "Not found");
		switch (route)
		{
		case "GET matches/*":
			return Reply (200, new JsonObject { ["matchId"] = match.id, ["attemptsRemaining"] = match.attemptsRemaining,
				["tournamentDetails"] = new JsonObject { ["tournamentId"] = match.tournament.id, ["title"] = match.tournament.title, ["dateStart"] = Millis (match.tournament.start), ["dateEnd"] = Millis (match.tournament.end) },
				["awardedPrizes"] = new JsonArray (match.awarded.Select (a => a.DeepClone ()).ToArray ()) });
		case "POST matches/*/enter":
			if (match.attemptsRemaining < 1) return Error (400, "No attempts remaining");
			match.attemptsRemaining--;
			return Reply (200, new JsonObject { ["matchId"] = match.id, ["attemptsRemaining"] = match.attemptsRemaining });
		case "POST matches/*/score":
			match.score = Math.Max (match.score ?? 0, (int)body ["score"]);
			return Reply (200, new JsonObject { ["score"] = match.score });
		case "GET matches/*/leaderboard":
			List<(Match match, string name, int score)> board = Leaderboard (match.tournament);
			return Reply (200, new JsonObject { ["leaderboard"] = new JsonArray (board.Select ((row, i) => (JsonNode)new JsonObject { ["rank"] = i + 1, ["playerName"] = row.name, ["score"] = row.score, ["isCurrentPlayer"] = row.match == match }).ToArray ()) });
		case "GET prizes/*":
			JsonNode prize = prizes [path [1]];
			if (prize == null) return Error (404, "Not found");
			return Reply (200, new JsonObject { ["prizeId"] = path [1], ["title"] = prize ["title"].DeepClone (), ["description"] = prize ["description"].DeepClone (), ["imageUrl"] = "https://" + Host + "/v1/prize-images/" + path [1] + ".png", ["vendorSku"] = prize ["vendorSku"].DeepClone () });
		case "POST prizes/claim":
			JsonArray claimed = new JsonArray ();
			foreach (JsonNode id in body ["awardedPrizeIds"].AsArray ())
			{
				JsonObject awarded = matches.Where (m => m.player == player).SelectMany (m => m.awarded).FirstOrDefault (a => (string)a ["awardedPrizeId"] == (string)id);
				if (awarded == null) continue;
				awarded ["status"] = "CLAIMED";
				JsonNode info = prizes [(string)awarded ["prizeId"]];
				using (RSA rsa = RSA.Create ())
				{
					rsa.FromXmlString (player.publicKey);
					claimed.Add (new JsonObject { ["awardedPrizeId"] = (string)id, ["encryptedPrizeInfo"] = Convert.ToBase64String (rsa.Encrypt (Encoding.UTF8.GetBytes ((string)info ["prizeInfo"]), RSAEncryptionPadding.OaepSHA1)), ["prizeInfoType"] = (string)info ["prizeInfoType"], ["status"] = "CLAIMED" });
				}
			}
			return Reply (200, new JsonObject { ["prizes"] = claimed });
		}
		return Error (404, "Not found");
	}
}
