using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Evlelia.Network;
using Evlelia;
using Evlelia.Api;

namespace Evlelia
{
	public class AssetBundleDownloaderEx : AssetBundleDownloader
	{
		// http://support.unity3d.com/forums/topics/127793-a-way-to-find-the-maximum-heap-size-memory-on-ios
		// ヒープサイズを動的に取得することは出来ないので、AssetBundleの転送データ量(圧縮後)から割りだす
		public static readonly int	DOWNLOAD_HEAP_SIZE =  1024 * 1000 * 15;
		
		// 転送中データ
		private byte[]	f_receivedData			= null;
		
		// 最後にアクセスしたバイト位置
		private int		f_lastByteLength		= 0;
		
		/// <summary>
		/// 初期化時に呼ばれる
		/// </summary>
		public override void OnAwake()
		{
			base.OnAwake();
		}
		
		/// <summary>
		/// 破棄時に呼ばれる
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			
			f_receivedData = null;
		}

		#if UNITY_IPHONE
		// ===============================================================================
		//  リソースダウンロード (iPhone)
		// ===============================================================================
		protected IEnumerator ConnectIOS( AssetBundleDownloader.RequestInfo requestInfo )
		{
			yield return null;
		}
		
		// ===============================================================================
		//                              通信
		// ===============================================================================
		protected override void _Connect()
		{
			if ( GetPhaseTime() == 0 )
			{
				f_errorCode = ErrorCode.None;

				// iPhoneのみダウンロード前に必ずメモリをクリアする
				Task.UnloadUnusedAssets();
				Device.StartGarbageCollection();
			}
			else
			if ( GetPhaseTime() == 1 )
			{
				StartCoroutine( Connect( f_connectingRequestInfo ) );
			}
			
		}
		#endif
	}
}
