using System.Collections.Generic;
using System;

namespace Evlelia {
	/**
	 * 町　その家に着いた時のエフェクト.
	 */
	public class TownHouseEffect : Menu {
		private static readonly string ANIMATION_ONE = "Open01";
		private static readonly string ANIMATION_TEN = "Open10";
		private const int PHASE_IDLE				= 0;
		private const int PHASE_START_ANIMATION		= 1;
		private const int PHASE_ANIMATING			= 2;
		private const int PHASE_CLODE				= 3;
		
		private const int MENU_EFFECT				= 0;
		/** アニメーションが終了するフレーム数. */
		private const int ANIMATION_FREAM_MAX = 145;

		private int 							f_count					= 0;
		private bool							f_startEnable			= false;
		private bool							f_touched				= false;
		// アニメーションさせるスプライト
		private AnimationSprite					f_effectMenuSprite		= null;
		private List<Define.Rarity> 			f_rarytyList			= null;
		private int								f_gachaID				= -1;
		private string							f_effectName			= string.Empty;
		private string							f_animationName			= string.Empty;

		public override void OnUpdate() {
			base.OnUpdate();
			
			// 状態の更新
			switch(GetPhase()) {
			case PHASE_IDLE:			_Idle();			break;
			case PHASE_START_ANIMATION:	_StartAnimation();	break;
			case PHASE_ANIMATING:		_Animating();		break;
			case PHASE_CLODE:			_Close();			break;
			}
			
			// A touch counts only after the animation has started, and only once. Because this
			// check runs after the phase step, the phase handlers act on the touch on the next
			// update.
			if(f_startEnable && !f_touched && input.touchPanel.GetTouchStatus() == TouchPanel.TouchStatus.Ended) {
				sound.effect.PlayOneShot(Constant.SE_DECISION1);
				f_touched = true;
			}
		}

		// 待機中
		private void _Idle() {
		}

		// アニメーション開始時
		private void _StartAnimation() {
			if(GetPhaseTime() == 0) {
				f_startEnable = true;
				// There are ten egg slots. Slots past the end of the list are hidden, and list
				// entries beyond ten are ignored.
				for(int i = 0; i < 10; i++){
					// 卵の絵を変える
					if(i < f_rarytyList.Count){
						int len = 0;
						switch(f_rarytyList[i]){
						case Define.Rarity.TypeN:
						case Define.Rarity.TypeR:
							len = 1;
							break;
						case Define.Rarity.TypeRA:
							len = 2;
							break;
						case Define.Rarity.TypeSR:
						case Define.Rarity.TypeSP:
							len = 3;
							break;
						}
						// N and R map to egg01, RA to egg02, and SR and SP to egg03. Any other
						// rarity gives "egg00".
						f_effectMenuSprite.ChangeSprite("egg0" + len, GetPartsName(i));
					}else{
						f_effectMenuSprite.Hide(GetPartsName(i));
					}
				}
				f_effectMenuSprite.PlayAnimation(f_animationName);
			} else if(f_touched) {
				SetPhase(PHASE_CLODE);
			} else if(f_effectMenuSprite.IsAnimating()) {
				SetPhase(PHASE_ANIMATING);
			}
		}


		// アニメーション中
		private void _Animating() {
			if(f_touched) {
				SetPhase(PHASE_CLODE);
			} else if(GetPhaseTime() >= ANIMATION_FREAM_MAX) {
				// 終了時点で見えなくなるアニメーションなので画面を暗くしないとおかしくなります
				SetPhase(PHASE_CLODE);
			}
		}
		
		// 終了時のフェードアウト
		private void _Close(){
			// フェードアウトをかける
			if(GetPhaseTime() == 0){
				Work.wipe.FadeOut(15);
			}else if(!Work.wipe.IsPlaying()){
				Exit();
			}
		}

		public override void SetEvent(Task.EventCallback onEventBegin, Task.EventCallback onEventEnded) {
			f_onEventBegin = onEventBegin;
			f_onEventEnded = onEventEnded;
		}

		protected override void OnReady() {
			SetName("TownHouseEffect");
		}
		
		/** 初期化命令 */
		protected override void OnLoad(int groupNo) {
			resourceLoader.LoadRsPrefab(f_effectName);
		}
		
		/** 初期化完了 */
		protected override void OnLoaded(int groupNo) {
			Init();
			if(f_onEventBegin != null) {
				f_onEventBegin(GetName());
			}

			//BGMを変更
			sound.stream.Stop(Work.soundChannel, 0.16f,SoundObject.FadeMode.OutStop);
			// Storing the channel lets the next BGM change stop this loop.
			Work.soundChannel = sound.stream.Play(Constant.BGM_GACHA,0.0f, true, 0);

			// 処理開始
			SetPhase(PHASE_START_ANIMATION);
		}

		/** 終了 */
		protected override void OnLastClosed() {
			// 終了命令にする
			Exit();
		}
		
		/** 初期化 */
		private void Init() {
			f_effectMenuSprite = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
			f_effectMenuSprite.SetData(f_effectName);
		}

		///パラメータ初期化
		public void InitParam(int gachaID,int count, List<Define.Rarity> rarytyList) {
			///アニメーションの種類を指定する
			f_rarytyList	= rarytyList;
			f_gachaID		= gachaID;
			f_count         = count;
			// gachaID must have gacha info, since its effectPath names the prefab loaded in
			// OnLoad.
			f_effectName	= ("AnimPrefabs/" + Data.GetGachaInfo(f_gachaID).effectPath);
			// Only a count of exactly 10 uses Open10; every other count plays Open01.
			if(f_count == 10) {
				f_animationName = ANIMATION_TEN;
			} else {
				f_animationName = ANIMATION_ONE;
			}
			Load(GROUP_DEFAULT);
		}

		private string GetPartsName(int index) {
			string str = "egg";
			// Index 0 gives "egg01" and index 9 gives "egg10".
			if(index + 1 < 10){
				str = str + "0" + (index + 1);
			}else{
				str = str + "" + (index + 1);	
			}
			return str;
		}
	}
}
