/*
 * Shows a character detail screen, either for a helper passed in as a friend record or for one of
 * the player's own characters, and closes it on a tap on the character, on back or on home. One of
 * the two InitParam overloads fills the record and calls Open. OnOpen then builds the menu sprites
 * in Init and draws the data, and OnOpened turns on touch, buttons and the back key. OnUpdate
 * turns a press and release on a "null_collider_1" object, with no drift, into a close. Every exit
 * path goes through EndProcessing, which stores the exit code that OnClosed passes to Exit.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	public class FriendCharacterDetail : CharacterDetail
	{
		/// <summary>
		/// Exit codes handed to Exit from OnClosed; the tap-to-close path in OnUpdate passes 0, the
		/// same value as EXIT_CODE_BACK.
		/// </summary>
		public const int EXIT_CODE_BACK = 0;
		public const int EXIT_CODE_HOME = 1;

		/// <summary>
		/// Indexes into MenuNames, also used as sprite indexes in Hide, EnableButton and the switch
		/// in OnButtonDecided.
		/// </summary>
		private const int MENU_UI_MAIN = 0;
		private const int MENU_BUTTON_BACK = 1;
		private const int MENU_BUTTON_HOME = 2;
		private const int MENU_BG = 3;
		
		/// <summary>
		/// The back key group is blocked from OnReady until OnOpened re-enables it, and blocked
		/// again in EndProcessing.
		/// </summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

		// タッチ判定に使うオフセット値
		private const float OFFSET_TOUCH_POSITION = 3.0f;

		//タッチした位置を保持
		Vector2 f_touchPosition = new Vector2(0,0);

		/// <summary>
		/// Draw depth given by the caller of InitParam and applied in Init.
		/// </summary>
		int f_depth;
		//タッチ有効フラグ
		bool f_touchEnable = false;
		//タッチフラグ
		bool	f_touched = false;

		object touchPoint;

		/// <summary>
		/// Prefab paths in the order of the MENU_ constants; the main entry is used only for
		/// helpers, and own characters load a different status prefab in Init.
		/// </summary>
		public static readonly string[] MenuNames =
		{ 
			"MenuPrefabs/per_formation/ui_per_status_center",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/common/button_home",
			"MenuPrefabs/charalist/bg_charalist"
		};

		//タップした座標に重なるオブジェクトを返します。
		GameObject GetUnderScreenPoint( Vector2 screenPoint )
		{
			//mainCameraから画面を見ている
			UnityEngine.Camera mainCamera	= Work.cameras[0].GetCameraOfUnityEngine();
			// Casts a ray from the first registered camera through the screen point. The mask
			// 1<<15 lets only colliders on layer 15 be hit; the hit GameObject is returned, or
			// null when nothing is hit.
			Ray ray				= mainCamera.ScreenPointToRay( screenPoint );
			RaycastHit hit;
			
			//Rayを指定。弾く対象もここで指定している。
			//GameMainでは左下(0,0,0)を起点に描画しているから、カメラも同じ位置に置く必要がある。気をつけてね
			if( Physics.Raycast( ray, out hit, Mathf.Infinity, 1<<15  ) ) 
			{
				GameObject underObject = hit.collider.gameObject;
				return underObject;
			}
			//なにも触れなかったから
			return null;
		}

		/// <summary>
		/// タッチしたら画面閉じます
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			// Touch is off until OnOpened and is turned off again in EndProcessing, so taps while
			// opening or closing do nothing.
			if(f_touchEnable)
			{
				if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
				{
					// Each new press clears the flag first, so only a press that starts on the
					// character can lead to a close.
					f_touched = false;
			        // タッチ開始時の処理
					Vector2 p = input.touchPanel.GetTouchPoint(0);
					GameObject go = GetUnderScreenPoint(p);
					if(go != null)
					{
						string objName = go.name;
						//GetUnderScreenPointで返ってくるモデルはどんな名前かわからないので、文字列に含まれているかどうかで判断。
						if(objName.IndexOf("null_collider_1") > -1)
						{
							//タッチフラグを立てる
							f_touched = true;
							//タッチ位置を保存
							f_touchPosition = input.touchPanel.GetTouchPoint(0);
						}
					}
			    }
			    else if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended)
			    {
			        // タッチ終了時の処理
					//タッチフラグがたっていた時だけ、抜けるを実行する（画面外に飛ばしたのとかで抜けないように）
					if(f_touched)
					{
						// The release must also land on a "null_collider_1" object; a release
						// anywhere else leaves the screen open.
						Vector2 p = input.touchPanel.GetTouchPoint(0);
						GameObject go = GetUnderScreenPoint(p);
						if(go != null)
						{
							string objName = go.name;
							//GetUnderScreenPointで返ってくるモデルはどんな名前かわからないので、文字列に含まれているかどうかで判断。
							if(objName.IndexOf("null_collider_1") > -1)
							{
								EndProcessing(0);
							}
						}
					}
			    }
			    // Runs every frame while a press is armed. With the press at (100, 200), a current
			    // point of (102, 204) has a y gap of 4, above the 3.0 offset, so the press is
			    // disarmed and the later release does nothing.
			    if(f_touched)
				{
					// 動きがあったかどうか
					Vector2 nowPosition = input.touchPanel.GetTouchPoint(0);
					if(Mathf.Abs(f_touchPosition.x - nowPosition.x) > OFFSET_TOUCH_POSITION 
					|| Mathf.Abs(f_touchPosition.y - nowPosition.y) > OFFSET_TOUCH_POSITION)
					{
				        // オフセットの値以上の差分が出たら
						f_touched = false;
					}
				}
			}
		}

		protected override void OnReady()
		{
			// The back key is blocked here so it cannot fire while the screen is still opening.
			SetBackKeyGroup( BACK_KEY_GROUP );
			Task.DisableBackKey( BACK_KEY_GROUP );
			SetName("FriendCharacterDetail");
		}

		protected override void OnOpen(int groupNo)
		{
			// Init runs first because it sets up the menu sprites that SetCharacterInfo, SetText
			// and the icon Show/Hide below write to; base.OnOpen is called last.
			Init();
			SetCharacterInfo();
			
			// Index 1 is the back button, so it is the only button put in the footer.
			Work.home.SetFooterButton(new MenuSprite[]{f_menuSprites[1]});
			SetText(f_helpInfo.name, 0, "text_name_helper");

			
			// The friend icon is shown only when the record's isFriend is non-zero.
			if(f_helpInfo.isFriend == 0)
			{
				Hide(MENU_UI_MAIN, "icon");
			}
			else
			{
				Show(MENU_UI_MAIN, "icon");
			}

			base.OnOpen(groupNo);
		}

		protected override void OnOpened(int groupNo)
		{
			if (f_onEventBegin != null)
			{
				f_onEventBegin(GetName());
			}
			// タッチを有効化
			f_touchEnable = true;
			// While the tutorial check passes for id 1 or id 31, only the back button is enabled;
			// otherwise all buttons are.
			if(Work.serverSaveData.IsPlayableTutorialID(1) 
			|| Work.serverSaveData.IsPlayableTutorialID(31))
			{
				EnableButton(MENU_BUTTON_BACK);
			}
			else
			{
				EnableButton();
			}
			
			Task.EnableBackKey(Task.BackKeyGroup.B);
		}

		protected override void OnClosed(int groupNo)
		{
			//キャラ一覧に抜ける
			Exit(f_exitCode);
		}

		/// <summary>
		/// The sprite index picks the exit code; presses on any other sprite are ignored.
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			switch(spriteIndex)
			{
			case MENU_BUTTON_BACK:
				EndProcessing(EXIT_CODE_BACK);
				break;
				
			case MENU_BUTTON_HOME:
				EndProcessing(EXIT_CODE_HOME);
				break;
			}
		}

		protected override void OnBackKey()
		{
			// 他にダイアログが出ていたらコールバックされないです
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1f, 1f, 0f);
			
			EndProcessing(EXIT_CODE_BACK);
		}

		/// <summary>
		/// ヘルパー情報を渡します
		/// </summary>
		/// <param name="helpInfo">Help info.</param>
		public void InitParam(Evlelia.Api.HelperList.Friend helpInfo, int depth)
		{
			// Detail type 1 marks a helper record, and Init picks its prefab and hidden parts from
			// this type.
			SetDetailType(1, -1);

			f_depth = depth;
			
			SetHelperInfo(helpInfo);
			SetCharacterID(helpInfo.mstCharaId);
			Open();
		}

		/// <summary>
		/// キャラＩＤを渡します.
		/// </summary>
		/// <param name="charaID">Chara I.</param>
		public void InitParam(int charaID, int depth)
		{
			// Own characters use detail type 0 with their id. The friend record below is built
			// from the locally saved status and has an empty name.
			SetDetailType(0, charaID);

			f_depth = depth;
			
			// フレンド情報作る
			ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(charaID);
			Evlelia.Api.HelperList.Friend helpInfo = new Evlelia.Api.HelperList.Friend();
			helpInfo.mstCharaId = charaID;
			helpInfo.exp = charaStatus.exp;
			helpInfo.name = string.Empty;
			helpInfo.levelcap = charaStatus.levelcap;

			SetHelperInfo(helpInfo);
			SetCharacterID(helpInfo.mstCharaId);

			Open();
		}

		/// <summary>
		/// キャラ情報をセットします.
		/// </summary>
		/// <param name="helpInfo">Help info.</param>
		public void SetHelpInfo(Evlelia.Api.HelperList.Friend helpInfo)
		{
			// Unlike the InitParam overloads, this does not call Open; it only swaps the data and
			// redraws through SetCharacterInfo.
			SetHelperInfo(helpInfo);
			SetCharacterID(helpInfo.mstCharaId);

			SetCharacterInfo();
		}

		/// <summary>
		/// メニュー（ボタン＆キャラ）を使えるように
		/// </summary>
		public void Init()
		{
			// Type 1 (helper) loads the main MenuNames prefab; any other type loads the
			// own-character status prefab.
			if(GetDetailType() == 1)
			{
				SetData(MenuNames[MENU_UI_MAIN], 0, true, true, true);
			}
			else
			{
				// 重複してるからちゃんとパス指定
				SetData("MenuPrefabs/formation/ui_status_center", 0, true, true, true);
			}
			// The back, home and background prefabs are added after the main one, in MenuNames
			// order.
			AddData(new string[]{MenuNames[MENU_BUTTON_BACK], MenuNames[MENU_BUTTON_HOME], MenuNames[MENU_BG]}, 0, true, true, true);

			SetDepth(f_depth, 2);

			SetCorrectionMode(CorrectionMode.Top, 2);

			SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
			
			Hide(0, "button_change");
			Hide(0, "button_scale");
			Hide(0, "complete");

			// For helpers the index parts are hidden as well.
			if(GetDetailType() == 1)
			{
				Hide(0, "index", "transform1");
				Hide(0, "text_name_helper", "index");
			}
		}

		/// <summary>
		/// キャラ情報を表示
		/// </summary>
		private void SetCharacterInfo()
		{
			// 表示の更新
			UpdateCharacterInfo();
		}

		/// <summary>
		/// 終わる
		/// </summary>
		/// <param name="exitCode">Exit code.</param>
		private void EndProcessing(int exitCode)
		{
			// Touch, buttons and the back key are turned off before Close, so a second tap or key
			// press cannot call this again with a different exit code while the screen closes.
			f_touchEnable = false;
			f_exitCode = exitCode;
			DisableButton();
			Task.DisableBackKey(Task.BackKeyGroup.B);

			// 閉じる
			Close();
		}
	}
}
