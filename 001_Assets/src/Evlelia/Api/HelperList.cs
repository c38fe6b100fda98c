/*
 * Describes the helper-list call. Its request names an area and a stage, and its response is a
 * list of Friend entries. ConvertRequestToJson and ConvertJsonToResponse go through JsonHelper,
 * and GetHeader returns null until a response exists. CreateOfflineResponse fills the list locally
 * from character master data instead of from the server.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	/// <summary>
	/// ヘルパーリスト.
	/// </summary>
	public class HelperList : Base
	{
		/// <summary>
		/// responseのJSONをデシリアライズしたオブジェクト
		/// </summary>
		public Response response;

		/// <summary>
		/// requestのJSONをシリアライズするオブジェクト
		/// </summary>
		public Request request = new Request();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HelperList()
		{
			type = Network.ApiType.HelperList;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
			if(response != null)
			{
				return response.header;
			}

			return null;
		}

		/// <summary>
		/// requestのオブジェクトをJSONに変換
		/// </summary>
		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}

		/// <summary>
		/// responseのJSONをオブジェクトに変換
		/// </summary>
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		/// <summary>
		/// 通信なし用のレスポンス生成
		/// </summary>
		public override void CreateOfflineResponse()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

			response.friends = new List<Friend>();

			List<CharacterInfo> charaInfos = Data.GetCharacterInfos();
			// Builds 20 friends, each from a different character info. This needs at least 20
			// entries for every pass to find an unused index, and an empty list makes the modulo
			// divide by zero.
			for (int i = 0; i < 20; ++i)
			{
				// ランダムで決めたキャラのIndex
				int n = 0;

				while(true)
				{
					// The random number is reduced modulo the number of character infos to give an
					// index into that list.
					n = Random.NextInt(int.MaxValue, 0) % charaInfos.Count;

					// 他キャラの重複チェック
					bool alreadyUsed = false;
					foreach(Evlelia.Api.HelperList.Friend usedFriend in response.friends)
					{
						// A friend's code is the index plus 100000, so comparing codes finds
						// indexes that are already taken; for example, index 7 gives code 100007.
						if(usedFriend.code == (n + 100000))
						{
							alreadyUsed = true;
							break;
						}
					}

					// きまった
					if(alreadyUsed == false)
					{
						break;
					}
				}

				CharacterInfo charaInfo = charaInfos[n];

				// Always uses the cap info for level cap 1, which matches the levelcap of 1 set on
				// each friend below.
				LevelUpCapInfo capInfo = Data.GetCharacterLevelupCapInfo(1);

				List<CharacterLevelupInfo> levelInfos = Data.GetCharacterLevelupInfoList();

				UnityEngine.Debug.Log("- - - - - - - - - - ");
				int exp = 0;
				// The level is a random number modulo the maximum level for this character's
				// rarity, which keeps it below that maximum.
				int level = Random.NextInt(int.MaxValue, 0) % capInfo.maxlevels[(int)charaInfo.rarity];
				// Looks up the experience needed for that level at this rarity; if no entry
				// matches, exp stays 0.
				foreach(CharacterLevelupInfo levelInfo in levelInfos)
				{
					if(levelInfo.level == level)
					{
						exp = levelInfo.needExps[(int)charaInfo.rarity];
						break;
					}
				}

				Friend friend = new Friend();
				friend.code = (100000 + n);
				friend.name = charaInfos[n].name;
				// Every generated friend gets the local player's experience from
				// Work.serverSaveData.
				friend.playerExp = Work.serverSaveData.exp;
				friend.mstCharaId = charaInfos[n].ID;
				friend.levelcap = 1;
				friend.exp = exp;
				friend.lastLoginDt = 0;
				friend.isFriend = 1;

				response.friends.Add(friend);
			}
		}

		#region namespace

		/// <summary>
		/// フレンド（ヘルパー）情報
		/// </summary>
		public class Friend
		{
			/// <summary>
			/// All of Friend's fields are held in wrappers and reached through their properties.
			/// </summary>
			private CryptInt f_code = new CryptInt();
			public int code
			{
				get { return f_code.value; }
				set { f_code.value = value; }
			}

			private CryptString f_name = new CryptString();
			public string name
			{
				get { return f_name.value; }
				set { f_name.value = value; }
			}

			private CryptInt f_playerExp = new CryptInt();
			public int playerExp
			{
				get { return f_playerExp.value; }
				set { f_playerExp.value = value; }
			}

			private CryptInt f_mstCharaId = new CryptInt();
			public int mstCharaId
			{
				get { return f_mstCharaId.value; }
				set { f_mstCharaId.value = value; }
			}

			private CryptInt f_levelcap = new CryptInt();
			public int levelcap
			{
				get { return f_levelcap.value; }
				set { f_levelcap.value = value; }
			}

			private CryptInt f_exp = new CryptInt();
			public int exp
			{
				get { return f_exp.value; }
				set { f_exp.value = value; }
			}

			private CryptLong f_lastLoginDt = new CryptLong();
			public long lastLoginDt
			{
				get { return f_lastLoginDt.value; }
				set { f_lastLoginDt.value = value; }
			}

			private CryptInt f_isFriend = new CryptInt();
			public int isFriend
			{
				get { return f_isFriend.value; }
				set { f_isFriend.value = value; }
			}
		}

		#endregion
		#region namespace

		/// <summary>
		/// リクエストクラス.
		/// </summary>
		public class Request : BaseRequest
		{
			private CryptInt f_areaId = new CryptInt();
			public int areaId
			{
				get { return f_areaId.value; }
				set { f_areaId.value = value; }
			}

			private CryptInt f_stageId = new CryptInt();
			public int stageId
			{
				get { return f_stageId.value; }
				set { f_stageId.value = value; }
			}
		}

		#endregion
		#region namespace

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// 友達リスト
			/// </summary>
			public List<Friend> friends;
		}

		#endregion
	}
}
