/*
 * Shows one passive-skill caption per character in turn, 60 frames each. Init keeps only entries
 * with a passive skill and loads a normal and a helper prefab. Play restarts from the first entry.
 * OnUpdate advances until the index runs past the list, when both captions are hidden. Three kept
 * entries therefore play for 180 frames.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)パッシブスキルのテロップ：バトル開始時に、パーティ（と助っ人）のパッシブスキル名を順に見せる
	///</summary>
	public class PassiveSkillTelop : Menu
	{
		///<summary>
		///(ja)テロップに出すキャラクター
		///</summary>
		public class SkillInfo
		{
			public CharacterInfo characterInfo;		// (ja)キャラクター情報
			public bool helper;						// (ja)助っ人か

			public SkillInfo(CharacterInfo characterInfo, bool helper)
			{
				this.characterInfo = characterInfo;
				this.helper = helper;
			}
		}

		private const string FILE_NAME = "MenuPrefabs/game/ui_info_ability";			// (ja)テロップ
		private const string FILE_NAME_HELPER = "MenuPrefabs/game/ui_info_ability2";	// (ja)助っ人のテロップ
		private const int MENU_TELOP = 0;
		private const int MENU_TELOP_HELPER = 1;
		private const int SHOW_TIME = 60;				// (ja)1人分を見せる時間（フレーム）

		private List<SkillInfo> f_skillInfos = new List<SkillInfo>();
		private int f_playIndex = -1;					// (ja)見せているテロップ（-1：再生していない）
		private int f_playTime;

		///<summary>
		///(ja)テロップに出すキャラクターを設定する（パッシブスキルを持つキャラクターだけ）
		///</summary>
		public void Init(SkillInfo[] skillInfos)
		{
			f_skillInfos.Clear();
			for (int i = 0; i < skillInfos.Length; i++)
			{
				if (skillInfos[i] != null && skillInfos[i].characterInfo != null && skillInfos[i].characterInfo.passiveSkill != Define.PassiveSkill.None)
				{
					f_skillInfos.Add(skillInfos[i]);
				}
			}
			// The prefab order makes menu 0 the normal caption and menu 1 the helper caption,
			// matching MENU_TELOP and MENU_TELOP_HELPER.
			SetData(new string[] { FILE_NAME, FILE_NAME_HELPER }, 0, false);
		}

		///<summary>
		///(ja)テロップを最初から再生する
		///</summary>
		public void Play()
		{
			f_playIndex = 0;
			f_playTime = 0;
			ShowTelop();
		}

		///<summary>
		///(ja)再生中か
		///</summary>
		public bool IsPlaying()
		{
			// Before Play the index is -1. With an empty list, Play yields false at once, so
			// nothing is shown.
			return f_playIndex >= 0 && f_playIndex < f_skillInfos.Count;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (!IsPlaying())
			{
				return;
			}
			f_playTime++;
			if (f_playTime >= SHOW_TIME)
			{
				f_playIndex++;
				f_playTime = 0;
				ShowTelop();
			}
		}

		///<summary>
		///(ja)今のキャラクターのテロップを見せる（再生が終わったら隠す）
		///</summary>
		private void ShowTelop()
		{
			// Both captions are hidden first, so switching between helper and normal entries never
			// leaves the other one up.
			Hide(MENU_TELOP);
			Hide(MENU_TELOP_HELPER);
			if (!IsPlaying())
			{
				return;
			}
			SkillInfo skillInfo = f_skillInfos[f_playIndex];
			int menuNo = skillInfo.helper ? MENU_TELOP_HELPER : MENU_TELOP;
			SetText(skillInfo.characterInfo.name, menuNo, "text_name");
			SetText(skillInfo.characterInfo.passiveSkillName, menuNo, "text_ability");
			Show(menuNo);
		}
	}
}
