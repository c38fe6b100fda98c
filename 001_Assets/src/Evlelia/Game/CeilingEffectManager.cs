/*
 * Plays short animated effects at a world position, redrawn through the UI camera, and removes
 * each one after it stops animating. Play allows one live effect per owner object and records it
 * in f_effects. OnUpdate ages every entry each frame, and once an entry is old enough and no
 * longer animating it removes the sprite and nulls the slot. The next update compacts those slots
 * away, and StopAll removes every sprite at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public class CeilingEffectManager : Task
	{
		private class EffectData
		{
			public AnimationSprite animationSprite;
			public int elapsedFrameCount;
			public GameObject owner;
			
			public EffectData( AnimationSprite _animSprite, GameObject _owner )
			{
				this.animationSprite = _animSprite;
				this.owner = _owner;
			}
		}
		
	    private List<EffectData> f_effects = new List<EffectData>();

		public override void OnAwake()
		{
			this.SetName( "CeilingEffectManager" );
		}

		public override void OnUpdate()
		{
			if ( f_effects.Count > 0 )
			{
				// 要素がnullなのと空要素のデータを削除する
				f_effects.RemoveAll( x => ( x == null) );
				f_effects.RemoveAll( x => ( x.animationSprite == null ) );
				
				for ( int i = 0; i < f_effects.Count; ++i )
				{
					var data = f_effects[i];
					
					// The post-increment compares the old count, so an entry is first tested on
					// its seventh update (old count 6 > 5).
					if ( (data.elapsedFrameCount++) > 5 )
					{
						if ( f_effects[i].animationSprite.IsAnimating() ) continue;
						
						// 再生中でなくなったものは破棄する
						this.graphic.RemoveSprite( f_effects[i].animationSprite as Sprite );
						// Nulling the slot instead of removing it keeps the loop indices valid,
						// and the RemoveAll calls at the top of the next update drop it.
						f_effects[i] = null;
					}
				}
			}
		}
		
		public void Play( Vector3 position, GameObject ownerObject )
		{
			// 同じownerを持ったエフェクトがある場合は再生しない
			for ( int i = 0; i < f_effects.Count; ++i )
			{
				// Null slots are skipped, so an owner whose effect was nulled this frame can play
				// again at once.
				if ( f_effects[i] != null && f_effects[i].owner == ownerObject ) return;
			}
			
			var effectSprite = this.graphic.AddSprite( typeof( AnimationSprite ), Work.game ) as AnimationSprite;
			
			// 片方のアニメーションを再生する
			effectSprite.SetData( "AnimPrefabs/game/eff_onomatopoeia" + ( UnityEngine.Random.Range( 0, 100 ) < 50 ? 1 : 2 ) );
				
			// 現在のシーンカメラからの位置を取得し、同じ位置のカメラでUI表示する
			var screenPos = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine().WorldToScreenPoint( position );
			// The point is projected to screen space by the stage camera and back into the world
			// by the first camera, so the effect sits over the same spot on screen.
			var worldPos = Work.cameras[ 0 ].GetCameraOfUnityEngine().ScreenToWorldPoint( screenPos );
			
			// スプライトの位置を設定する
			effectSprite.SetPosition( worldPos );
			effectSprite.PlayAnimation( "Open" );
			
			// 一定時間で自動的に消去するのでアニメーション終了時のイベントを登録しない
			f_effects.Add( new EffectData( effectSprite, ownerObject ) );
		}
		
		public void StopAll()
		{
			// 全エフェクトを削除する
			foreach ( var data in f_effects )
			{
				if ( data == null ) continue;
				this.graphic.RemoveSprite( data.animationSprite as Sprite );
			}
			
			f_effects.Clear();
		}
	}
}
