/*
 * Stores int, float and long values in memory only as an XOR with a random key held by each
 * instance, and XORs them back in the getter. The explicit-layout Union structs lay the numeric
 * types over the same bytes, so a float's raw bits can be XORed as a uint.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// 変数暗号化用
/// </summary>
public class ScrVal32
{
	protected Union val;
	protected uint key;

	protected ScrVal32()
	{
		val = new Union();

		Union tmp = new Union();
		// Random.Next never returns a negative number, so the top bit of the 32-bit key is always
		// 0.
		tmp.i = new System.Random().Next();
		key = tmp.u;
	}

	[StructLayout (LayoutKind.Explicit)]
	protected struct Union
	{
		[FieldOffset(0)] public uint u;

		[FieldOffset(0)] public int i;
		[FieldOffset(0)] public float f;
	}
}
public class ScrVal64
{
	protected Union val;
	protected ulong key;

	protected ScrVal64()
	{
		val = new Union();

		Union tmp = new Union();
		System.Random rand = new System.Random();

		// Both halves come from Random.Next, so bits 31 and 63 of the 64-bit key are always 0.
		tmp.i0 = rand.Next();
		tmp.i1 = rand.Next();
		key = tmp.ul;
	}

	[StructLayout (LayoutKind.Explicit)]
	protected struct Union
	{
		[FieldOffset(0)] public ulong ul;

		[FieldOffset(0)] public long l;

		[FieldOffset(0)] public int i0;
		[FieldOffset(4)] public int i1;
	}
}
public class ScrInt : ScrVal32
{
	public ScrInt(int inInitial = 0)
	{
		Val = inInitial;
	}

	public int Val
	{
		get{
			Union ret = new Union();
			// For example, with key 5, storing 3 keeps 6 in memory, and reading gives 6 ^ 5 = 3.
			ret.u = val.u ^ key;
			return ret.i;
		}
		set{
			val.i = value;
			val.u = val.u ^ key;
		}
	}
}
public class ScrFloat : ScrVal32
{
	public ScrFloat(float inInitial = 0)
	{
		Val = inInitial;
	}

	public float Val
	{
		get{
			Union ret = new Union();
			ret.u = val.u ^ key;
			return ret.f;
		}
		set{
			val.f = value;
			// The float is masked on its raw bit pattern through the uint view.
			val.u ^= key;
		}
	}
}
public class ScrLong : ScrVal64
{
	public ScrLong(long inInitial = 0)
	{
		Val = inInitial;
	}

	public long Val
	{
		get{
			Union ret = new Union();
			ret.ul = val.ul ^ key;
			return ret.l;
		}
		set{
			val.l = value;
			val.ul = val.ul ^ key;
		}
	}
}
