/// <summary>
/// Kinds of effects: landing, two explosion kinds and two player-jump kinds.
/// </summary>
public enum EffectType {
	// =================================================================
	// EFFECT TYPES
    // =================================================================
	Landing, //Used when player hits ground
    BasicExplosion,
	BulletExplosion, //What do bullets do when they hit stuff.
	Jump, //player buttjumps
	JumpOnEnemy //when player jumps on enemy
}
