/// <summary>
/// 当たり判定共通インターフェース
/// </summary>
public interface BattleCollision
{
	/// <summary>
	/// The other side is taken through this same interface, so any two implementations can be
	/// tested against each other.
	/// </summary>
	bool HitCheck(BattleCollision inCollision);
	bool IsAvailable();
}
