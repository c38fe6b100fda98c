using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// オブジェクトのベースクラスです
	/// 共通の機能を記述する
	/// </summary>
	public class BaseObject : Task
	{
		/// <summary>
		/// スプライト
		/// </summary>
		protected StillSprite f_sprite = null;

		/// <summary>
		/// Rigidbody
		/// </summary>
		protected Rigidbody f_rigidbody = null;

		/// <summary>
		/// ID
		/// </summary>
		protected int f_ID = 0;

		/// <summary>
		/// 行動したか
		/// </summary>
		protected bool f_acted = false;

		/// <summary>
		/// 物理の一時停止中かどうか
		/// </summary>
		protected bool f_pausing = false;

		/// <summary>
		/// 強制的な一時停止かどうか
		/// </summary>
		protected bool f_forcePaused = true;

		/// <summary>
		/// 停止時の速度を保存
		/// </summary>
		private Vector3 f_saveVelocity = Vector3.zero;

		/// <summary>
		/// 停止時の角速度を保存
		/// </summary>
		private Vector3 f_saveAngularVelocity = Vector3.zero;

		/// <summary>
		/// 起動処理
		/// </summary>
		public override void OnAwake()
		{
			this.SetName( "BaseObject" );

			// The sprite is created here, so every position, movement, visibility, parent and
			// render-target call below forwards to it. Those calls assume OnAwake has already run.
			this.f_sprite = this.graphic.AddSprite( typeof( StillSprite ), this ) as StillSprite;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void OnUpdate()
		{
		}

		/// <summary>
		/// スプライト描画オブジェクトの生成
		/// </summary>
		protected virtual void CreateSprite()
		{
		}

		/// <summary>
		/// オブジェクトの生成
		/// </summary>
		/// 
		/// <param name="ID">ID</param>
		public virtual void Create( int ID )
		{
			this.f_ID = ID;

			// The ID is stored before CreateSprite runs, so an override of CreateSprite can read
			// f_ID.
			this.CreateSprite();
		}

		/// <summary>
		/// 位置の設定
		/// </summary>
		/// 
		/// <param name="position">位置</param>
		public virtual void SetPosition( Vector3 position )
		{
			this.SetPosition( position.x, position.y, position.z );
		}

		/// <summary>
		/// 位置の設定
		/// </summary>
		/// 
		/// <param name="x">位置ｘ</param>
		/// <param name="y">位置ｙ</param>
		/// <param name="z">位置ｚ</param>
		public virtual void SetPosition( float x, float y, float z )
		{
			this.f_sprite.SetPosition( x, y, z );
		}

		/// <summary>
		/// 位置の設定
		/// </summary>
		/// 
		/// <param name="position">位置</param>
		public virtual void SetPositionOffset( Vector3 position )
		{
			this.SetPositionOffset( position.x, position.y, position.z );
		}

		/// <summary>
		/// 位置の設定
		/// </summary>
		/// 
		/// <param name="x">位置オフセットｘ</param>
		/// <param name="y">位置オフセットｙ</param>
		/// <param name="z">位置オフセットｚ</param>
		public virtual void SetPositionOffset( float x, float y, float z )
		{
			this.f_sprite.SetPositionOffset( x, y, z );
		}
		/// <summary>
		/// 位置の取得
		/// </summary>
		/// 
		/// <return>位置</return>
		public virtual Vector3 GetPosition()
		{
			return this.f_sprite.GetPosition();
		}

		/// <summary>
		/// 位置の取得
		/// </summary>
		/// 
		/// <param name="partsName">パーツ名</param>
		/// 
		/// <return>位置</return>
		public virtual Vector3 GetPosition( string partsName )
		{
			return this.f_sprite.GetPosition( partsName );
		}

		/// <summary>
		/// 移動
		/// </summary>
		/// 
		/// <param name="position">位置</param>
		/// <param name="time">時間</param>
		/// <param name="mode">補間</param>
		/// <param name="loopType">ループ方法</param>
		/// <param name="delay">待ち時間</param>
		public virtual void MovePosition( Vector3 position, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0 )
		{
			this.MovePosition( position.x, position.y, position.z, time, mode, loopType, delay );
		}

		/// <summary>
		/// 移動
		/// </summary>
		/// 
		/// <param name="x">位置ｘ</param>
		/// <param name="y">位置ｙ</param>
		/// <param name="z">位置ｚ</param>
		/// <param name="time">時間</param>
		/// <param name="mode">補間</param>
		/// <param name="loopType">ループ方法</param>
		/// <param name="delay">待ち時間</param>
		public virtual void MovePosition( float x, float y, float z, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0 )
		{
			this.f_sprite.MovePosition( x, y, z, time, mode, loopType, delay );
		}

		/// <summary>
		/// 移動
		/// </summary>
		/// 
		/// <param name="positions">位置</param>
		/// <param name="time">時間</param>
		/// <param name="mode">補間</param>
		/// <param name="loopType">ループ方法</param>
		/// <param name="delay">待ち時間</param>
		public virtual void MovePositions( Vector3[] positions, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0 )
		{
			this.f_sprite.MovePositions( positions, time, mode, loopType, delay );
		}

		/// <summary>
		/// 移動中かどうか
		/// </summary>
		/// 
		/// <return>true = 移動中</return>
		public virtual bool IsPositionMoving()
		{
			return this.f_sprite.IsPositionMoving();
		}

		/// <summary>
		/// 移動の中断
		/// </summary>
		public virtual void CancelMovePosition()
		{
			this.f_sprite.CancelMovePosition();
		}

		/// <summary>
		/// 物理を有効にします
		/// </summary>
		public void EnablePhysics()
		{
			// Physics counts as enabled exactly when the body is not kinematic; IsPhysics reads
			// the same flag.
			this.f_rigidbody.isKinematic = false;
			// A unit downward force is added as soon as the body leaves kinematic mode, so it
			// starts moving under physics straight away.
			this.f_rigidbody.AddForce( Vector3.down );
		}

		/// <summary>
		/// 物理を無効にします
		/// </summary>
		public void DisablePhysics()
		{ 
			this.f_rigidbody.isKinematic = true;
		}

		/// <summary>
		/// 物理の有効・無効を確認します
		/// </summary>
		/// 
		/// <return>有効か</return>
		public bool IsPhysics()
		{
			return !this.f_rigidbody.isKinematic;
		}

		/// <summary>
		/// 当たり判定を有効にします
		/// </summary>
		public void EnableCollider()
		{
			// The collider calls act on the collider reached through the Rigidbody, not on the
			// sprite parts.
			this.f_rigidbody.collider.enabled = true;
		}

		/// <summary>
		/// 当たり判定を無効にします
		/// </summary>
		public void DisableCollider()
		{
			this.f_rigidbody.collider.enabled = false;
		}

		/// <summary>
		/// トリガーを設定する
		/// </summary>
		/// <param name="trigger">true = トリガーにする</param>
		public void SetTrigger( bool trigger = true )
		{
			this.f_rigidbody.collider.isTrigger = trigger;
		}

		/// <summary>
		/// 設定しているトリガーを確認する
		/// </summary>
		/// 
		/// <returns>true = トリガーになっている</returns>
		public bool IsTrigger()
		{
			return this.f_rigidbody.collider.isTrigger;
		}

		/// <summary>
		/// 行動したと記録する
		/// </summary>
		public void SetAct()
		{
			this.f_acted = true;
		}

		/// <summary>
		/// 行動を記録しない
		/// </summary>
		public void ResetAct()
		{
			this.f_acted = false;
		}

		/// <summary>
		/// 行動したか
		/// </summary>
		/// 
		/// <return>true = 行動した</return>
		public bool IsActed()
		{
			return this.f_acted;
		}

		/// <summary>
		/// IDを設定する
		/// </summary>
		/// <param name="ID">ID</param>
		public void SetID( int ID )
		{
			this.f_ID = ID;
		}

		/// <summary>
		/// IDを取得する
		/// </summary>
		/// <returns>ID</returns>
		public int GetID()
		{
			return this.f_ID;
		}

		/// <summary>
		/// 表示する
		/// </summary>
		public virtual void Show()
		{
			this.f_sprite.Show();
		}

		/// <summary>
		/// 表示しない
		/// </summary>
		public virtual void Hide()
		{
			this.f_sprite.Hide();
		}

		/// <summary>
		/// 表示しているか
		/// </summary>
		/// 
		/// <returns>true = 表示している</returns>
		public bool IsShown()
		{
			return this.f_sprite.IsShown();
		}

		/// <summary>
		/// 親オブジェクトを設定する
		/// </summary>
		/// <param name="parentObject">親オブジェクト</param>
		public void SetParent( GameObject parentObject )
		{
			this.f_sprite.SetParent( parentObject );
		}

		/// <summary>
		/// 親オブジェクトを取得する
		/// </summary>
		/// <returns>親オブジェクト</returns>
		public GameObject GetParent()
		{
			return this.f_sprite.GetParent();
		}

		/// <summary>
		/// 物理演算を再開する
		/// </summary>
		public virtual void ResumePhysics()
		{
			this.f_pausing = false;
			// The body is woken before velocities are restored. f_pausing is cleared whether or
			// not anything was saved.
			this.f_rigidbody.WakeUp();
			
			// Saved velocities are applied only to a non-kinematic body. Resuming without an
			// earlier pause applies whatever was saved last, which is zero at first.
			if ( !this.f_rigidbody.isKinematic )
			{
				this.f_rigidbody.velocity = this.f_saveVelocity;
				this.f_rigidbody.angularVelocity = this.f_saveAngularVelocity;
			}
		}
		
		/// <summary>
		/// 物理演算を一時停止する
		/// </summary>
		/// <param name="forced">強制的な一時停止フラグ</param>
		public virtual void PausePhysics( bool forced = true )
		{
			// The forced flag is recorded on every call, even when the body is kinematic and
			// nothing else changes.
			this.f_forcePaused = forced;
			
			// Velocities are saved and the pausing flag set only for a non-kinematic body. Pausing
			// a kinematic body leaves IsPhysicsPausing false and keeps the velocities from the
			// previous pause.
			if ( !this.f_rigidbody.isKinematic )
			{
				this.f_pausing = true;
				this.f_saveVelocity = this.f_rigidbody.velocity;
				this.f_saveAngularVelocity = this.f_rigidbody.angularVelocity;
			}
			
			// Sleep runs in every case, so a kinematic body is also put to sleep.
			this.f_rigidbody.Sleep();
		}
		
		/// <summary>
		/// 物理演算を一時停止しているかどうか
		/// </summary>
		/// <returns><c>true</c>: 一時停止している, <c>false</c>: 一時停止していない</returns>
		public virtual bool IsPhysicsPausing()
		{
			return this.f_pausing;
		}
		
		public virtual void SetRenderTarget( int renderTarget )
		{
			this.f_sprite.SetRenderTarget( renderTarget );
		}
		
		/// <summary>
		/// スプライトの指定パーツのゲームオブジェクトを返します
		/// </summary>
		/// <param name="partsName">パーツ名</param>
		/// <returns>ゲームオブジェクト</returns>
		public GameObject GetGameObjectOfSprite( string partsName )
		{
			return this.f_sprite.GetGameObject( partsName );
		}

		/// <summary>
		/// Rigidbodyオブジェクトを返します
		/// </summary>
		/// <returns>Rigidbodyがついたゲームオブジェクト</returns>
		public GameObject GetGameObjectOfRigidbody()
		{
			return this.f_rigidbody.gameObject;
		}
	}
}
