/*
 * Checks that API message classes convert between JSON and objects. Two tests put a reply string
 * into responseData, exactly as the server would send it, then call ConvertJsonToResponse and read
 * the header and the typed response. The third test fills a request object and parses the text
 * that ConvertRequestToJson returns. The tests share no state and run no engine frames.
 */
using System.Text.Json;
using Evlelia;
using Evlelia.Api;
using Xunit;

namespace Tests
{
	/// API messages through their own code: a reply as the server sends it, a request as the game sends it.
	public class ApiMessageTests
	{
		[Fact]
		public void ReplyWithDataWrapperFillsResponse()
		{
			PlayerDataGet api = new PlayerDataGet();
			// The payload sits under "data" beside "header". The asserts below show that
			// conversion unwraps it into response, keeps the 13-digit timestamp as a long, and
			// fills nested arrays such as combinationIds.
			api.responseData = "{\"header\":{\"status\":1,\"status_param\":\"\",\"error_code\":0},\"data\":{"
				+ "\"userInfo\":{\"user\":{\"name\":\"Rin\",\"exp\":120,\"coinCnt\":30,\"lastLifeRefillDt\":1700000000000}},"
				+ "\"teamInfo\":{\"currentTeamNo\":2,\"team\":[{\"teamNo\":1,\"charaId1\":11,\"combinationIds\":[7,8]},{\"teamNo\":2,\"charaId1\":12}]},"
				+ "\"charaInfo\":{\"chara\":[{\"charaId\":11,\"mstCharaId\":1001,\"status\":\"R\"}]}}}";
			api.ConvertJsonToResponse();

			Assert.Equal(Header.Status.Success, api.GetHeader().status);
			Assert.Equal(0, api.GetHeader().error_code);
			Assert.Equal("Rin", api.response.userInfo.user.name);
			Assert.Equal(120, api.response.userInfo.user.exp);
			Assert.Equal(1700000000000L, api.response.userInfo.user.lastLifeRefillDt);
			Assert.Equal(2, api.response.teamInfo.team.Length);
			Assert.Equal(new[] { 7, 8 }, api.response.teamInfo.team[0].combinationIds);
			Assert.Equal(12, api.response.teamInfo.team[1].charaId1);
			Assert.Equal(1001, api.response.charaInfo.chara[0].mstCharaId);
			Assert.Equal("R", api.response.charaInfo.chara[0].status);
		}

		[Fact]
		public void ReplyWithErrorHeaderKeepsItsCode()
		{
			MailList api = new MailList();
			// A status of -1 maps to Header.Status.Error. Both error_code and status_param are
			// kept, and the empty "mails" array still becomes an empty collection rather than
			// null, since Assert.Empty needs an instance.
			api.responseData = "{\"header\":{\"status\":-1,\"status_param\":\"busy\",\"error_code\":902304},\"data\":{\"mails\":[]}}";
			api.ConvertJsonToResponse();

			Assert.Equal(Header.Status.Error, api.GetHeader().status);
			Assert.Equal(902304, api.GetHeader().error_code);
			Assert.Equal("busy", api.GetHeader().status_param);
			Assert.Empty(api.response.mails);
		}

		[Fact]
		public void RequestBecomesTheJsonSent()
		{
			GameEnd api = new GameEnd();
			api.request.gameId = 55;
			// This score is above the int range, so it checks that the long field is written as a
			// full 64-bit number.
			api.request.score = 123456789012L;
			api.request.missions.Add(new GameEnd.Mission { missionId = 3, cleared = true });

			using (JsonDocument json = JsonDocument.Parse(api.ConvertRequestToJson()))
			{
				JsonElement root = json.RootElement;
				Assert.Equal(55, root.GetProperty("gameId").GetInt32());
				Assert.Equal(123456789012L, root.GetProperty("score").GetInt64());
				Assert.Equal(3, root.GetProperty("missions")[0].GetProperty("missionId").GetInt32());
				Assert.True(root.GetProperty("missions")[0].GetProperty("cleared").GetBoolean());
				// The serialized keys are the plain field names, with no f_ prefix.
				Assert.False(root.TryGetProperty("f_gameId", out _));
			}
		}
	}
}
