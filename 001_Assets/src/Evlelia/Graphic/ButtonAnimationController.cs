/*
 * Component whose Inspector-edited list pairs an animation trigger with a clip name and a restart
 * flag. On Awake it logs an error naming the GameObject when that list is empty.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Evlelia
{
    /// <summary>
    /// ボタンアニメを管理するクラス
    /// </summary>
    [System.Serializable]
    public class ButtonAnimationController : MonoBehaviour
    {
        /// <summary>
        /// アニメを再生または再生をやめるきっかけのタイプ
        /// </summary>
        public enum AnimationTrigger
        {
            /// <summary>
            /// Values are explicit and not consecutive. Unity serializes enum fields by their int
            /// value, so renumbering here changes what saved trigger settings mean.
            /// </summary>
            Decided = 0,            // 決定ボタンを押されたの演出再生
            Pressed = 5,            // 押されたの演出再生
            Released = 6,           // 離されたの演出再生
            Enabled = 8,            // ボタンが有効になったの演出再生
            Disabled = 9,           // ボタンを無効になったの演出再生
            DoubleClicked = 10,     // ダブルクリックされたの演出再生
        }

        public List<AnimationInfo> animationInfos = new List<AnimationInfo>();


        [System.Serializable]
        public class AnimationInfo
        {
            [SerializeField]
            [Tooltip("アニメを再生するためのトリガー")]
            public AnimationTrigger trigger;
            [Tooltip("再生時に必ず最初から始めるかのフラグ")]
            public bool resetOnPlay;
            [Tooltip("再生するアニメのクリップ名(存在しない場合エラーとなります)")]
            public string clipName = string.Empty;
        }

        void Awake()
        {
            if (animationInfos.Count <= 0) Debug.LogError("ButtonAnimationController(" + gameObject.name + ")> animationInfos.Size == 0");
        }
    }
}
