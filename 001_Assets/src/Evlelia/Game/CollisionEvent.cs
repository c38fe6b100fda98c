/*
 * Forwards Unity's physics callbacks on this GameObject to C# events. Collision and trigger
 * callbacks for enter, stay and exit both feed the same begin, colliding and ended events, which
 * receive the other collider and this object's name. CollideObject raises OnCollideObject only
 * when code calls it.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// コライダのイベントを扱うMonoBehaviour
	/// </summary>
	public class CollisionEvent : MonoBehaviour
	{
		/// <summary>
		/// 当たり判定開始時のイベントハンドラ
		/// </summary>
		public event Action <Collider, string> OnCollideBegin = delegate( Collider a, string b ){};
		
		/// <summary>
		/// 当たり判定終了時のイベントハンドラ
		/// </summary>
		public event Action <Collider, string> OnCollideEnded = delegate( Collider a, string b ){};

		/// <summary>
		/// 当たり判定中のイベントハンドラ
		/// </summary>
		public event Action <Collider, string> OnColliding = delegate( Collider a, string b ){};
		
		/// <summary>
		/// オブジェクトと当たり判定中のイベントハンドラ
		/// </summary>
		public event Action <GameObject, object, GameObject> OnCollideObject = delegate( GameObject a, object b, GameObject c ){};

		/// <summary>
		/// Each event starts with an empty delegate, so raising one with no subscribers does
		/// nothing instead of throwing.
		/// </summary>
		void OnCollisionEnter( Collision collision )
		{
			OnCollideBegin( collision.collider, gameObject.name );
		}

		void OnCollisionExit( Collision collision )
		{
			OnCollideEnded( collision.collider, gameObject.name );
		}

		void OnCollisionStay( Collision collision )
		{
			OnColliding( collision.collider, gameObject.name );
		}

		void OnTriggerEnter( Collider collider )
		{
			OnCollideBegin( collider, gameObject.name );
		}

		void OnTriggerExit( Collider collider )
		{
			OnCollideEnded( collider, gameObject.name );
		}

		void OnTriggerStay( Collider collider )
		{
			OnColliding( collider, gameObject.name );
		}

		/// <summary>
		/// Physics never calls this, and param and hitObject default to null and pass through
		/// unchanged.
		/// </summary>
		public void CollideObject( GameObject collideObject, object param = null, GameObject hitObject = null )
		{
			OnCollideObject( collideObject, param, hitObject );
		}
	}
}
