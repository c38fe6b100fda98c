/*
 * Holds one weapon's settings: its kind and motion, attack range and targeting, asset paths and
 * sound names, sprite and blink data, and shot movement. Each scalar value lives in a CryptInt,
 * CryptFloat, CryptString or CryptBool wrapper. It is reached only through a property that reads
 * or writes the wrapper's value, and enum properties convert to and from int. The two blink tables
 * are fixed-size CryptArray objects handed out by reference, so callers fill them element by
 * element instead of replacing them.
 */
using UnityEngine;

namespace Evlelia
{
    public class WeaponInfo
    {
        /// <summary>
        /// The field initializers below run before this empty body. A new instance therefore starts
        /// with type UNKNOWN, motion UNKNOWN, zero attack ranges, attack type FRIEND and weapon
        /// attack type NORMAL.
        /// </summary>
        public WeaponInfo() {}
        private CryptInt f_type = new CryptInt((int)Define.WeaponType.UNKNOWN);
        /// <summary>
        /// The enum is kept as its int value and cast back on read. A stored int outside the enum
        /// still casts without error and comes back as an unnamed value, and every enum property
        /// here behaves the same way.
        /// </summary>
        public Define.WeaponType type { get { return (Define.WeaponType)f_type.value; } set { f_type.value = (int)value; } }
        private CryptInt f_motionType = new CryptInt((int)BaseCharacter.MotionType.UNKNOWN);
        public BaseCharacter.MotionType motionType { get { return (BaseCharacter.MotionType)f_motionType.value; } set { f_motionType.value = (int)value; } }
        private CryptFloat f_attackRangeX = new CryptFloat((float)0.0f);
        /// <summary>
        /// Range values are stored exactly as given; nothing here clamps them or checks their sign.
        /// </summary>
        public float attackRangeX { get { return f_attackRangeX.value; } set { f_attackRangeX.value = value; } }
        private CryptFloat f_attackRangeY = new CryptFloat((float)0.0f);
        public float attackRangeY { get { return f_attackRangeY.value; } set { f_attackRangeY.value = value; } }
        private CryptInt f_attackType = new CryptInt((int)Define.AttackType.FRIEND);
        public Define.AttackType attackType { get { return (Define.AttackType)f_attackType.value; } set { f_attackType.value = (int)value; } }
        private CryptInt f_weaponAttackType = new CryptInt((int)Define.WeaponAttackType.NORMAL);
        public Define.WeaponAttackType weaponAttackType { get { return (Define.WeaponAttackType)f_weaponAttackType.value; } set { f_weaponAttackType.value = (int)value; } }
        private CryptString f_gameFilePath = new CryptString();
        public string gameFilePath { get { return f_gameFilePath.value; } set { f_gameFilePath.value = value; } }
        private CryptString f_attackEffectFilePath = new CryptString();
        public string attackEffectFilePath { get { return f_attackEffectFilePath.value; } set { f_attackEffectFilePath.value = value; } }
        private CryptString f_damageEffectFilePath = new CryptString();
        public string damageEffectFilePath { get { return f_damageEffectFilePath.value; } set { f_damageEffectFilePath.value = value; } }
        private CryptString f_parentObjectName = new CryptString();
        public string parentObjectName { get { return f_parentObjectName.value; } set { f_parentObjectName.value = value; } }
        private CryptString f_attackSoundName = new CryptString();
        public string attackSoundName { get { return f_attackSoundName.value; } set { f_attackSoundName.value = value; } }
        private CryptString f_friendDamageSoundName = new CryptString();
        public string friendDamageSoundName { get { return f_friendDamageSoundName.value; } set { f_friendDamageSoundName.value = value; } }
        private CryptString f_targetDamageSoundName = new CryptString();
        public string targetDamageSoundName { get { return f_targetDamageSoundName.value; } set { f_targetDamageSoundName.value = value; } }
        private CryptString f_friendCriticalSoundName = new CryptString();
        public string friendCriticalSoundName { get { return f_friendCriticalSoundName.value; } set { f_friendCriticalSoundName.value = value; } }
        private CryptString f_targetCriticalSoundName = new CryptString();
        public string targetCriticalSoundName { get { return f_targetCriticalSoundName.value; } set { f_targetCriticalSoundName.value = value; } }
        private CryptString f_cardIconSpriteName = new CryptString();
        public string cardIconSpriteName { get { return f_cardIconSpriteName.value; } set { f_cardIconSpriteName.value = value; } }
        private CryptBool f_spriteChanged = new CryptBool();
        public bool spriteChanged { get{ return f_spriteChanged.value; } set{ f_spriteChanged.value = value; } }
        private CryptString f_collideSpriteName = new CryptString();
        public string collideSpriteName { get{ return f_collideSpriteName.value; } set{ f_collideSpriteName.value = value; } }
        private CryptBool f_spriteRotated = new CryptBool();
        public bool spriteRotated { get{ return f_spriteRotated.value; } set{ f_spriteRotated.value = value; } }
        private CryptBool f_damageEffectForced = new CryptBool();
        public bool damageEffectForced { get{ return f_damageEffectForced.value; } set{ f_damageEffectForced.value = value; } }
        private CryptInt f_blinkFrameTime = new CryptInt();
        public int blinkFrameTime { get{ return f_blinkFrameTime.value; } set{ f_blinkFrameTime.value = value; } }
        /// <summary>
        /// The constructor argument fixes this table at five elements. There is no setter, so the
        /// same CryptArray instance stays attached for the object's lifetime, and writes through
        /// the returned reference change this weapon directly.
        /// </summary>
        private CryptArray<CryptInt, int> f_blinkPrefabNumbers = new CryptArray<CryptInt, int>(5);
        public CryptArray<CryptInt, int> blinkPrefabNumbers { get { return f_blinkPrefabNumbers; } }
        /// <summary>
        /// Same pattern as blinkPrefabNumbers but sized for fifteen sprite names. The two sizes are
        /// independent, and nothing here ties an entry in one table to an entry in the other.
        /// </summary>
        private CryptArray<CryptString, string> f_blinkSpriteNames = new CryptArray<CryptString, string>(15);
        public CryptArray<CryptString, string> blinkSpriteNames { get { return f_blinkSpriteNames; } }
        private CryptFloat f_flyScaleY = new CryptFloat();
        public float flyScaleY { get { return f_flyScaleY.value; } set { f_flyScaleY.value = value; } }
        private CryptFloat f_collideScaleY = new CryptFloat();
        public float collideScaleY { get { return f_collideScaleY.value; } set { f_collideScaleY.value = value; } }
        private CryptFloat f_shotSpeed = new CryptFloat();
        public float shotSpeed { get { return f_shotSpeed.value; } set { f_shotSpeed.value = value; } }
        private CryptInt f_shotInterpolationMode = new CryptInt();
        /// <summary>
        /// Stored as the int value of the interpolation mode, so a saved mode keeps its meaning
        /// only while its number in that enum stays the same.
        /// </summary>
        public Mathf.InterpolationMode shotInterpolationMode { get { return (Mathf.InterpolationMode)f_shotInterpolationMode.value; } set { f_shotInterpolationMode.value = (int)value; } }
        private CryptBool f_yPositionFixed = new CryptBool();
        public bool yPositionFixed { get{ return f_yPositionFixed.value; } set{ f_yPositionFixed.value = value; } }
    }
}
