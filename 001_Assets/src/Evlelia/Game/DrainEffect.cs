/*
 * Flies three sprites from a start point to an end point, each on its own random vertical sine
 * wave and horizontal swing, then shrinks and hides them. It also plays a single recovery
 * animation attached to a character. Add creates a host GameObject with this component, and Remove
 * destroys it. OnAwake makes the hidden sprites, Play randomises each path and resets the frame
 * counter, and OnUpdate moves and scales the sprites over MOVE_TIME + 1 frames, hides them, then
 * reports finished for one update. The recovery sprite is static, so at most one exists across all
 * instances.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// ドレインエフェクト
	/// </summary>
	public class DrainEffect : Evlelia.Object
	{
		/// <summary>
		/// スプライト数
		/// </summary>
		static readonly int SPRITE_NUM = 3;

		/// <summary>
		/// 移動する時間
		/// </summary>
		static readonly int MOVE_TIME = 20;

		/// <summary>
		/// 拡大する時間
		/// </summary>
		static readonly int SCALE_TIME = 10;

		/// <summary>
		/// フレームごとに加算する角度
		/// </summary>
		static readonly float[] AddStepAngles = { 1.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 3.0f, 3.0f, 5.0f, 5.0f, 7.0f, 9.0f, 9.0f, 10.0f, 10.0f, 11.0f, 13.0f, 16.0f, 18.0f, 20.0f, 20.0f };

		/// <summary>
		/// アニメーションスプライト
		/// </summary>
		static private AnimationSprite f_animationSprite = null;

		/// <summary>
		/// 再生中
		/// </summary>
		private bool f_playing = false;

		/// <summary>
		/// 終了
		/// </summary>
		private bool f_finished = false;

		/// <summary>
		/// アニメーション再生中
		/// </summary>
		private bool f_animationPlaying = false;

		/// <summary>
		/// 時間
		/// </summary>
		private int f_time = 0;

		/// <summary>
		/// アニメーション時間
		/// </summary>
		private int f_animationTime = 0;

		/// <summary>
		/// スプライト
		/// </summary>
		private StillSprite[] f_sprites = new StillSprite[ SPRITE_NUM ];

		/// <summary>
		/// 開始地点
		/// </summary>
		private Vector3 f_fromPosition = Vector3.zero;

		/// <summary>
		/// 終了地点
		/// </summary>
		private Vector3 f_toPosition = Vector3.zero;

		/// <summary>
		/// 高さ
		/// </summary>
		private float[] f_heights = new float[ SPRITE_NUM ];

		/// <summary>
		/// 値
		/// </summary>
		private float[] f_values = new float[ SPRITE_NUM ];

		/// <summary>
		/// 追加分
		/// </summary>
		private float[] f_steps = new float[ SPRITE_NUM ];

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>ドレインエフェクト</returns>
		public static DrainEffect Add()
		{
			GameObject hookObject = new GameObject( "DrainEffect" );
			if ( hookObject != null )
			{
				return hookObject.AddComponent< DrainEffect >();
			}
			return null;
		}

		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="effect">エフェクト</param>
		public static void Remove( DrainEffect effect )
		{
			if ( effect != null )
			{
				// Destroys the whole host GameObject created by Add, not only this component.
				UnityEngine.Object.Destroy( effect.gameObject );
			}
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void OnAwake()
		{
			// The sprites are created once and reused by every Play, and they stay hidden until
			// Play shows them.
			for ( int i = 0; i < this.f_sprites.Length; ++i )
			{
				this.f_sprites[ i ] = this.graphic.AddSprite( typeof( StillSprite ), null ) as StillSprite;
				this.f_sprites[ i ].SetData( "AnimPrefabs/game/eff_drain1" );
				this.f_sprites[ i ].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK );
				this.f_sprites[ i ].Hide();
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			if ( this.f_playing )
			{
				// On the first frame the sprites grow from the zero scale set by Play to full size
				// over SCALE_TIME (10) frames.
				if ( this.f_time == 0 )
				{
					for ( int i = 0; i < this.f_sprites.Length; ++i )
					{
						this.f_sprites[ i ].MoveScale( 1.0f, 1.0f, 1.0f, SCALE_TIME, Mathf.InterpolationMode.Sub );
					}
				}

				// This runs for f_time 0 through MOVE_TIME inclusive, which is 21 frames and
				// matches the 21 entries of AddStepAngles. Raising MOVE_TIME without extending the
				// table would index past its end.
				if ( this.f_time <= MOVE_TIME )
				{
					// ease runs from 0 to 1, and dt is recomputed every frame, so a target changed
					// during play is followed.
					float ease = (float)( this.f_time ) / MOVE_TIME;
					Vector3 dt = this.f_toPosition - this.f_fromPosition;
					for ( int i = 0; i < this.f_sprites.Length; ++i )
					{
						float v = this.f_values[ i ];
						// The formula is from.x + dt.x·e²·(e(v+1) − v), which starts at from.x and
						// ends exactly at to.x. In between it swings back past the start: at e =
						// 0.5 with v = 3 the offset is 0.25·(2 − 3) = −0.25·dt.x, and with v = 7
						// it is −0.75·dt.x.
						float _x = ( ( dt.x * ease * ease ) * ( ease * ( v + 1 ) - v ) + this.f_fromPosition.x );
						float _y = Mathf.Sin( this.f_steps[ i ] );
						// y is at the target height from the first frame, and only the sine term
						// moves it, scaled by a height that may be negative. z is fixed here, so
						// the z passed to Play is overridden.
						this.f_sprites[ i ].SetPosition( _x, this.f_fromPosition.y + dt.y + _y * this.f_heights[ i ], BaseCharacter.LAYER_DAMAGE_EFFECT - 0.1f );
						// Mathf.Sin takes radians, so each table entry advances the phase in
						// radians. Play does not clear f_steps, so a later play continues from the
						// phase where the previous one ended.
						this.f_steps[ i ] += AddStepAngles[ this.f_time ];
					}
				}

				// At f_time 10 the sprites start shrinking to 0.2 over SCALE_TIME frames, which
				// finishes on frame 20 as the movement ends.
				if ( this.f_time == MOVE_TIME - SCALE_TIME )
				{
					for ( int i = 0; i < this.f_sprites.Length; ++i )
					{
						this.f_sprites[ i ].MoveScale( 0.2f, 0.2f, 1.0f, SCALE_TIME, Mathf.InterpolationMode.Sub );
					}
				}

				// This is reached at f_time 21, the update after the last movement frame.
				if( this.f_time > MOVE_TIME )
				{
					f_playing = false;
					f_finished = true;
					for ( int i = 0; i < this.f_sprites.Length; ++i )
					{
						this.f_sprites[ i ].Hide();
					}
				}

				this.f_time++;
			}
			else if ( this.f_finished )
			{
				// Because this clears the flag on the following update, IsFinish is true only
				// between these two updates. A caller that does not poll in that window never sees
				// it.
				f_finished = false;
			}
			else if( this.f_animationPlaying && f_animationSprite != null )
			{
				// The recovery animation is only checked while no drain movement is playing or
				// finishing. It is first tested on its seventh counted update (old count 6 > 5).
				if ( this.f_animationTime++ > 5 )
				{
					if( !f_animationSprite.IsAnimating() )
					{
						// 再生中でなくなったら破棄する
						this.graphic.RemoveSprite( f_animationSprite as Sprite );
						// Clearing the static field lets the next PlayRecovery call, from any
						// instance, create a new animation.
						f_animationSprite = null;
						this.f_animationPlaying = false;
					}
				}
			}
		}

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="fromX">開始Ｘ位置</param>
		/// <param name="fromY">開始Ｙ位置</param>
		/// <param name="fromZ">開始Ｚ位置</param>
		/// <param name="toX">終了Ｘ位置</param>
		/// <param name="toY">終了Ｙ位置</param>
		/// <param name="toZ">終了Ｚ位置</param>
		public void Play( float fromX, float fromY, float fromZ, float toX, float toY, float toZ )
		{
			this.f_playing = true;
			this.f_finished = false;
			this.f_time = 0;

			this.f_fromPosition.Set( fromX, fromY, fromZ );

			for ( int i = 0; i < this.f_sprites.Length; ++i )
			{
				this.f_sprites[ i ].Show();
				this.f_sprites[ i ].SetPosition( fromX, fromY, fromZ );
				this.f_sprites[ i ].SetScale( 0.0f, 0.0f, 1.0f );
				// Heights fall between −400 and 400. The value chosen below sets the backward
				// swing: above 300 gives 7, above 200 gives 5, above 100 gives 4, and anything
				// else, including every negative height, gives 3. For example, 250 gives 5 and
				// −350 gives 3.
				f_heights[ i ] = UnityEngine.Random.Range( -8.0f, 8.0f ) * 50.0f;

				if ( this.f_heights[ i ] > 300 )
				{
					this.f_values[ i ] = 7;
				}
				else if ( this.f_heights[ i ] > 200 )
				{
					this.f_values[ i ] = 5;
				}
				else if ( this.f_heights[ i ] > 100 )
				{
					this.f_values[ i ] = 4;
				}
				else
				{
					this.f_values[ i ] = 3;
				}
			}

			int plus = 0;
			int minus = 0;
			for ( int i = 0; i < this.f_heights.Length; ++i )
			{
				if ( this.f_heights[ i ] < 0.0f ) minus++;
				else plus++;
			}

			// If all heights share a sign (zero counts as positive), the first one is negated so
			// that at least one sprite waves the other way. Its value was chosen before the flip,
			// so heights 350, 120, 50 become −350, 120, 50 with values 7, 4, 3.
			if ( minus == this.f_heights.Length || plus == this.f_heights.Length )
			{
				this.f_heights[ 0 ] *= -1.0f;
			}

			// The target is set last, and OnUpdate reads it each frame, so SetToPosition can also
			// retarget a running play.
			this.SetToPosition( toX, toY, toZ );
		}

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="fromX">開始Ｘ位置</param>
		/// <param name="fromY">開始Ｙ位置</param>
		/// <param name="fromZ">開始Ｚ位置</param>
		/// <param name="toPosition">終了位置</param>
		public void Play( float fromX, float fromY, float fromZ, Vector3 toPosition )
		{
			this.Play( fromX, fromY, fromZ, toPosition.x, toPosition.y, toPosition.z );
		}

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="fromPosition">開始位置</param>
		/// <param name="toX">終了Ｘ位置</param>
		/// <param name="toY">終了Ｙ位置</param>
		/// <param name="toZ">終了Ｚ位置</param>
		public void Play( Vector3 fromPosition, float toX, float toY, float toZ )
		{
			this.Play( fromPosition.x, fromPosition.y, fromPosition.z, toX, toY, toZ );
		}

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="fromPosition">開始位置</param>
		/// <param name="toPosition">終了位置</param>
		public void Play( Vector3 fromPosition, Vector3 toPosition )
		{
			this.Play( fromPosition.x, fromPosition.y, fromPosition.z, toPosition.x, toPosition.y, toPosition.z );
		}

		/// <summary>
		/// 終了位置を設定する
		/// </summary>
		/// <param name="x">終了Ｘ位置</param>
		/// <param name="y">終了Ｙ位置</param>
		/// <param name="z">終了Ｚ位置</param>
		public void SetToPosition( float x, float y, float z )
		{
			this.f_toPosition.Set( x, y, z );
		}

		/// <summary>
		/// 終了位置を設定する
		/// </summary>
		/// <param name="position">終了位置</param>
		public void SetToPosition( Vector3 position )
		{
			this.SetToPosition( position.x, position.y, position.z );
		}

		/// <summary>
		/// 停止する
		/// </summary>
		public void Stop()
		{
			// This only halts the frame counter: the sprites stay shown at their last position,
			// and f_finished is not set.
			this.f_playing = false;
		}

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		/// <returns>true = 再生中</returns>
		public bool IsPlaying()
		{
			// This is also true while only the recovery animation is running.
			return this.f_playing || this.f_animationPlaying;
		}

		/// <summary>
		/// 終了しているかどうか
		/// </summary>
		/// <returns>true = 終了</returns>
		public bool IsFinish()
		{
			return this.f_finished;
		}

		/// <summary>
		/// 吸血エフェクトを表示
		/// </summary>
		/// <param name="character">再生対象</param>
		public void PlayRecovery( GameCharacter character )
		{
			// エフェクトは一つのみとする
			if( f_animationSprite == null )
			{
				// Because f_animationSprite is static, calls on every instance do nothing while it
				// exists. Only the instance that created it has f_animationPlaying set, so only
				// its OnUpdate removes the sprite.
				this.f_animationTime = 0;
				this.f_animationPlaying = true;
				f_animationSprite = this.graphic.AddSprite( typeof( AnimationSprite ), Work.game ) as AnimationSprite;
				f_animationSprite.SetData( "AnimPrefabs/game_skill/skill_26101101" );
				f_animationSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK );
				f_animationSprite.SetParentGameObject( character.GetGameObjectOfRigidbody() );
				f_animationSprite.SetPosition( 0, 0, -11f );
				f_animationSprite.Show();
				f_animationSprite.PlayAnimation( "Open" );
			}
		}
	}
}
