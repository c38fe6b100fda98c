/*
 * Starts each test at Home through GameRun, opens a classroom screen, then drags and touches at
 * fixed screen-pixel positions. It checks the PartyRegistry request, the team saved in
 * Work.serverSaveData, the dumped log texts, and what the scene shows. StartToClassroom closes
 * Home's first notice before opening the team screens; GetShownTextures and GetCardTexts scan only
 * the active UI under EngineLoop's root objects. The pixel constants rest on the menu camera's
 * layout, so changing that layout moves every place and card.
 */
using System.Collections.Generic;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	///<summary>
	///Team and characters: from Home's team button through the classroom to team edit, where cards are dragged onto the team's places.
	///Places and cards in screen pixels (the menus' camera shows 1136 x 757 menu units in a band of the 640 x 1136 screen).
	///</summary>
	[Collection("engine")]
	public class TeamEditTests
	{
		///<summary>A player whose tutorials are done, with three characters (level caps 1 to 3), the first two in team 1 (its leader the first).</summary>
		public const string PLAYER_DATA = "{\"userInfo\":{\"user\":{\"name\":\"Hanako\",\"exp\":120,\"lifeCnt\":20,\"coinCnt\":3000,\"goldCnt\":50}},"
			+ "\"teamInfo\":{\"currentTeamNo\":1,\"team\":[{\"teamNo\":1,\"charaId1\":1,\"charaId2\":2,\"charaId3\":0,\"charaId4\":0,\"charaId5\":0,\"charaId6\":0,\"leader\":1}]},"
			+ "\"charaInfo\":{\"status\":{\"totalCharaCount\":3},\"chara\":[{\"charaId\":1,\"mstCharaId\":10001101,\"levelcap\":1,\"exp\":0,\"status\":\"N\"},"
			+ "{\"charaId\":2,\"mstCharaId\":10002104,\"levelcap\":2,\"exp\":20,\"status\":\"N\"},{\"charaId\":3,\"mstCharaId\":10003101,\"levelcap\":3,\"exp\":100,\"status\":\"N\"}]},"
			+ "\"stageInfo\":{\"clearMissionCnt\":0,\"stage\":[],\"area\":[],\"closedStageIds\":[]},\"itemInfo\":{\"item\":[]},\"tutorialId\":[100,301]}";

		/// <summary>
		/// Each leader mark sits about 51 pixels below its place.
		/// </summary>
		private const string CARD_3 = "274.9 422";		// (ja)3枚目のカード
		private const string PLACE_1 = "179.2 663.8";	// (ja)チームの1番目の場所
		private const string PLACE_2 = "320 663.8";		// (ja)2番目の場所
		private const string OUTSIDE = "560 400";		// (ja)場所でもカードでもないところ
		private const string LEADER_1 = "179.2 714.5";	// (ja)1番目の場所のリーダーの印の位置
		private const string LEADER_2 = "320 714.5";	// (ja)2番目の場所のリーダーの印の位置

		///<summary>
		///From Main to team edit, as the player of PLAYER_DATA.
		///</summary>
		public static GameRun StartToTeamEdit()
		{
			// The team edit button opens the team edit screen.
			return StartToClassroom(PLAYER_DATA, "tap button_formation/button");
		}

		///<summary>
		///From Main through Home's team button to the classroom, as that player, then to the classroom's screen of that button.
		///</summary>
		public static GameRun StartToClassroom(string playerData, string tapButton)
		{
			GameRun run = new GameRun();
			run.StartToHome(playerData);
			// (ja)ホームの最初のお知らせを閉じてから、教室、その画面へ
			run.Run("key escape", "wait 60", "tap button_team/button", "wait 100", tapButton, "wait 150");
			return run;
		}

		[Fact]
		public void TeamEditSavesTheNewOrderAndLeaderAndHomeShowsTheTeam()
		{
			using (GameRun run = StartToTeamEdit())
			{
				Assert.Contains("start TeamEdit", run.log);
				// (ja)3人目をリーダーの場所へ（1人目と入れ替わる）、2番目の場所のキャラを1番目へ（リーダーは3人目のまま、印は2番目の場所へ）、
				// (ja)その印を1番目の場所へ引きずる（リーダーは2人目）
				run.Run("drag " + CARD_3 + " " + PLACE_1 + " 10", "wait 20", "drag " + PLACE_2 + " " + PLACE_1 + " 10", "wait 20",
					"drag " + LEADER_2 + " " + LEADER_1 + " 10", "wait 20", "tap MenuPrefabs/common/button_back/button", "wait 100");

				// The last PartyRegistry request holds what leaving the screen saved.
				string request = run.server.GetLastRequest("PartyRegistry");
				// From [1, 2] with leader 1: card 3 onto place 1 gives [3, 2] with leader 3; place
				// 2 onto place 1 swaps to [2, 3]; moving the mark to place 1 makes 2 the leader.
				Assert.Contains("{\"teamNo\":1,\"leader\":2,\"characters\":[2,3,0,0,0,0]", request);
				Assert.Contains("end TeamEdit (exit 0)", run.log);

				run.Run("tap MenuPrefabs/common/button_back/button", "wait 100");
				Assert.Contains("start HomeMenu", run.log.Substring(run.log.IndexOf("end TeamEdit")));
				// The saved team must agree with the request: ids 2 and 3, then four empty zeros,
				// and leader 2.
				ServerSaveData.TeamStatus team = Work.serverSaveData.GetTeamStatus(1);
				Assert.Equal(new int[] { 2, 3, 0, 0, 0, 0 }, new int[] { team.characterIDs[0], team.characterIDs[1], team.characterIDs[2], team.characterIDs[3], team.characterIDs[4], team.characterIDs[5] });
				Assert.Equal(2, team.leader);
				// (ja)ホームのチームの絵：新しい2人、外れた1人目はいない
				List<string> shown = GetShownTextures("chara_");
				// Character textures are named "c" followed by the character's master id.
				Assert.Contains("c10002104", shown);
				Assert.Contains("c10003101", shown);
				Assert.DoesNotContain("c10001101", shown);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void DetailAndSortShowLevelsAndCapsAndFiltersHideCards()
		{
			using (GameRun run = StartToTeamEdit())
			{
				// (ja)カードに触れて離すと詳細：レベルとその上限、上限解放の段階
				run.Run("touch " + CARD_3, "wait 40", "dump");
				Assert.Contains("start TeamEditCharacterDetail", run.log);
				// Character 3 has level cap 3 and shows level 3 of 30 and cap stage 2 of 3.
				Assert.Contains("profile_status/text_level \"[FFFFFF]Lv.3/30[-]\"", run.log);
				Assert.Contains("profile_status/text_level_limit \"[FFFFFF]上限Lv.2/3[-]\"", run.log);
				// (ja)戻る（端末の戻るキーは一番新しい画面へ）
				run.Run("key escape", "wait 40");
				Assert.Contains("end TeamEditCharacterDetail", run.log);

				// (ja)並び替え：レベル、降順
				run.Run("tap button_sort_5/button", "wait 40", "tap button_3/button", "wait 3", "tap button_desc/button", "wait 3", "tap button_decided/button", "wait 40");
				// With caps 1 to 3 the levels 20, 25 and 30 appear in descending order.
				Assert.Equal(new string[] { "Lv.3/30", "Lv.2/25", "Lv.1/20" }, GetCardTexts());

				// (ja)フィルター：属性2（チョキ）だけ
				run.Run("tap button_sort_5/button", "wait 40", "tap button_index/button", "wait 3", "tap button_2/button", "wait 3", "tap button_decided/button", "wait 40");
				// Only the second character remains under that filter.
				Assert.Equal(new string[] { "Lv.2/25" }, GetCardTexts());

				// (ja)所属：グループ2（誰もいない）
				run.Run("tap button_sort_4/button", "wait 40", "tap button_3/button", "wait 3", "tap button_decided/button", "wait 40", "dump");
				// No card is left, and the bottom text says that no character can be shown.
				Assert.Empty(GetCardTexts());
				Assert.Contains("ui_formation_bottom/text_1 \"[FFFFFF]表示できるキャラクターがいません[-]\"", run.log);
			}
		}

		[Fact]
		public void AnEmptyTeamIsRefusedAndNotSaved()
		{
			using (GameRun run = StartToTeamEdit())
			{
				// Dragging both members outside empties the team.
				run.Run("drag " + PLACE_1 + " " + OUTSIDE + " 10", "wait 20", "drag " + PLACE_2 + " " + OUTSIDE + " 10", "wait 20",
					"tap MenuPrefabs/common/button_back/button", "wait 60", "dump");

				Assert.Contains("start OKDialog", run.log);
				Assert.Contains("\"[FFFFFF]チームにメンバーがいません[-]\"", run.log);
				// The refused team sends no PartyRegistry request and stays on team edit.
				Assert.Null(run.server.GetLastRequest("PartyRegistry"));
				Assert.DoesNotContain("end TeamEdit", run.log);
			}
		}

		[Fact]
		public void NamesListGoesThroughTheCategoriesToAnOwnedCharactersProfile()
		{
			using (GameRun run = StartToClassroom(PLAYER_DATA, "tap button_list/button"))
			{
				// (ja)カテゴリ1、カテゴリ4、その1人目（乱太郎）。持っていない2人目（庄左ヱ門）は開かない
				run.Run("tap categoryOnePosition_0/button", "wait 30", "tap categoryTowPosition_0/button", "wait 60", "dump");
				Assert.Contains("ui_charalist_top/text_3 \"[FFFFFF]カテゴリ4[-]\"", run.log);
				// A character not owned opens no profile.
				run.Run("tap categoryCharaPosition_1/button", "wait 30");
				Assert.DoesNotContain("start ProfileDetail", run.log);
				run.Run("tap categoryCharaPosition_0/button", "wait 60", "dump");
				Assert.Contains("start ProfileDetail", run.log);
				Assert.Contains("ui_charalist_detail_center/text_name \"[FFFFFF]0001 乱太郎[-]\"", run.log);
				Assert.Contains("profile/text_profile_age \"[FFFFFF]10歳[-]\"", run.log);
				Assert.Contains("profile/text_profile_country \"[FFFFFF]在学中[-]\"", run.log);
			}
		}

		[Fact]
		public void CollectionPagesThroughTheCharactersAndOpensAnOwnedOnesPicture()
		{
			// (ja)4人目（図鑑 No.13、上限解放4）を持つ
			string playerData = PLAYER_DATA.Replace("\"totalCharaCount\":3", "\"totalCharaCount\":4")
				.Replace("\"exp\":100,\"status\":\"N\"}]}", "\"exp\":100,\"status\":\"N\"},{\"charaId\":4,\"mstCharaId\":10010201,\"levelcap\":4,\"exp\":0,\"status\":\"N\"}]}");
			using (GameRun run = StartToClassroom(playerData, "tap button_collection/button"))
			{
				run.Run("dump");
				Assert.Contains("ui_collection_bottom/text_1 \"[FFFFFF]1/3ページ[-]\"", run.log);
				// Four owned out of 24, over three pages.
				Assert.Contains("ui_collection_bottom/text_2 \"[FFFFFF]所持 4/24[-]\"", run.log);

				run.Run("tap MenuPrefabs/common/button_cursor_r/button", "wait 10", "dump");
				Assert.Contains("ui_collection_bottom/text_1 \"[FFFFFF]2/3ページ[-]\"", run.log);
				// Page 2 puts collection number 13 on button_3.
				Assert.Contains("button_3/text_1 \"[FFFFFF]No.0013[-]\"", run.log);

				// (ja)持っていないキャラ（No.0014）は開かない、持っているキャラ（No.0013）は詳細とその絵を開く
				run.Run("tap button_4/button", "wait 30");
				// button_4 holds a character that is not owned, so nothing opens.
				Assert.DoesNotContain("start CollectionCharacterDetail", run.log);
				run.Run("tap button_3/button", "wait 60", "dump");
				Assert.Contains("start CollectionCharacterDetail", run.log);
				Assert.Contains("profile_status/text_name \"[FFFFFF]0010 三治郎[-]\"", run.log);
				run.Run("tap button_scale/button", "wait 60");
				Assert.Contains("start CollectionCharacterPicture", run.log);
				// The gallery shows only the picture of character 10010201.
				Assert.Equal(new List<string> { "c10010201" }, GetShownTextures("ui_collection_chara_gallery"));
			}
		}

		///<summary>
		///The names of the textures shown under parts whose name holds that name.
		///</summary>
		private static List<string> GetShownTextures(string menuName)
		{
			List<string> names = new List<string>();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				// The false argument skips inactive objects, so only textures on screen are
				// collected.
				foreach (UITexture texture in root.GetComponentsInChildren<UITexture>(false))
				{
					// Matches on the parent's name, and skips textures that have no mainTexture.
					if (texture.transform.parent.name.Contains(menuName) && texture.mainTexture != null)
					{
						names.Add(texture.mainTexture.name);
					}
				}
			}
			return names;
		}

		///<summary>
		///The texts of the cards that are shown, left to right.
		///</summary>
		private static string[] GetCardTexts()
		{
			// Keys are the cards' x positions, so the values come out left to right; two cards at
			// the same x would keep only the later one.
			SortedDictionary<float, string> texts = new SortedDictionary<float, string>();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (UILabel label in root.GetComponentsInChildren<UILabel>(false))
				{
					// A card's text label sits two levels below the card object.
					Transform card = label.transform.parent.parent;
					if (label.name == "text_a" && card.name.StartsWith("card_"))
					{
						// Strips the color markup, leaving text such as "Lv.3/30".
						texts[card.position.x] = label.text.Replace("[FFFFFF]", string.Empty).Replace("[-]", string.Empty);
					}
				}
			}
			return new List<string>(texts.Values).ToArray();
		}
	}
}
