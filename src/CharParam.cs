/*
 * Holds a character's stat block: an int hp plus seven float attack, defence, reduction and
 * avoidance values, which Clear zeroes and operator + adds field by field.
 */
using UnityEngine;

#pragma warning disable 0168
#pragma warning disable 0219

/// <summary>
/// Serializable lets Unity show and save it as a field of other objects.
/// </summary>
[System.Serializable]
public struct CharParam
{
	public int hp;
	public float physicsAttack;
	public float magicAttack;
	public float physicsDefence;
	public float magicDefence;
	public float physicsReduceRate;
	public float magicReduceRate;
	public float avoidRate;

	//------------------------------
	// function

	public void Clear()
	{
		hp = 0;
		physicsAttack = 0f;
		magicAttack = 0f;
		physicsDefence = 0f;
		magicDefence = 0f;
		physicsReduceRate = 0f;
		magicReduceRate = 0f;
		avoidRate = 0f;
	}

	//------------------------------
	// operator

	public static CharParam operator + (CharParam a, CharParam b)
	{
		// Every field is overwritten, e.g. hp 100 plus hp 20 gives 120; an int hp sum past
		// int.MaxValue wraps unless built checked.
		CharParam param = new CharParam();

		param.hp = a.hp + b.hp;
		param.physicsAttack = a.physicsAttack + b.physicsAttack;
		param.magicAttack = a.magicAttack + b.magicAttack;
		param.physicsDefence = a.physicsDefence + b.physicsDefence;
		param.magicDefence = a.magicDefence + b.magicDefence;
		param.physicsReduceRate = a.physicsReduceRate + b.physicsReduceRate;
		param.magicReduceRate = a.magicReduceRate + b.magicReduceRate;
		param.avoidRate = a.avoidRate + b.avoidRate;

		return param;
	}
}
