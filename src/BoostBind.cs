/*
 * Builds delegates that call a target Func or Action with pre-chosen arguments, all through the
 * one shared instance from GetInstance. The first overloads capture up to four fixed values and
 * return a delegate that takes no arguments. The rest return a delegate taking one to four
 * incoming arguments. For each target parameter they take either a bound value or a UseDefaultArg
 * selector that forwards one of those incoming arguments. On each call the returned delegate
 * creates every target argument with new(), lets GetArg (via CheckArg and IsArgOf) overwrite it
 * when the bound or forwarded value has exactly the parameter's type, and then invokes the target.
 */
using UnityEngine;
using System;  

public class BoostBind
{
	/// <summary>
	/// Selector values passed in place of a bound argument: ARG_1 to ARG_4 name which incoming
	/// argument of the returned delegate to forward into that parameter. An overload that receives
	/// only k incoming arguments has no case for higher selectors, so ARG_3 given to a two-input
	/// overload leaves the parameter at its new() value.
	/// </summary>
	public enum UseDefaultArg
	{
		/// <summary>
		/// Has no selecting role of its own: a boxed ARG_None goes down the literal path and
		/// reaches the target only when the parameter type is UseDefaultArg itself. Because any
		/// UseDefaultArg value is read as a selector, a UseDefaultArg parameter cannot receive
		/// ARG_1 to ARG_4 as plain bound values.
		/// </summary>
		ARG_None,
		ARG_1,
		ARG_2,
		ARG_3,
		ARG_4,
	}
	/// <summary>
	/// Private, so no instance can be created from outside; callers use GetInstance.
	/// </summary>
	private BoostBind()
	{
	}
	/// <summary>
	/// Created by the static initializer; the class holds no other state, so this one instance can
	/// be shared by every caller.
	/// </summary>
	private static BoostBind mInstance = new BoostBind();
	public static BoostBind GetInstance()
	{
		return mInstance;
	}

	//-------------------Func---------------------
	public System.Func<PR> FuncBind<PR>(System.Func<PR> _Func)
	{
		// Returns a new closure over _Func; calling it calls _Func unchanged and returns its
		// result.
		return () =>
		{
			return _Func();
		};
	}
	/// <summary>
	/// The bound values are captured when FuncBind runs, and every call of the returned delegate
	/// passes those same captured values; for a reference-type value the same object is passed each
	/// time, so changes made to it show up in later calls.
	/// </summary>
	public System.Func<PR> FuncBind<P1, PR>(System.Func<P1, PR> _Func, P1 _P1)
	{
		return () =>
		{
			return _Func(_P1);
		};
	}
	public System.Func<PR> FuncBind<P1, P2, PR>(System.Func<P1, P2, PR> _Func, P1 _P1, P2 _P2)
	{
		return () =>
		{
			return _Func(_P1, _P2);
		};
	}
	public System.Func<PR> FuncBind<P1, P2, P3, PR>(System.Func<P1, P2, P3, PR> _Func, P1 _P1, P2 _P2, P3 _P3)
	{
		return () =>
		{
			return _Func(_P1, _P2, _P3);
		};
	}
	public System.Func<PR> FuncBind<P1, P2, P3, P4, PR>(System.Func<P1, P2, P3, P4, PR> _Func, P1 _P1, P2 _P2, P3 _P3, P4 _P4)
	{
		return () =>
		{
			return _Func(_P1, _P2, _P3, _P4);
		};
	}

	//---------------------Action-----------------------------
	public System.Action ActionBind(System.Action _Action)
	{
		return () =>
		{
			_Action();
		};
	}

	/// <summary>
	/// Same capture rule as the Func overloads above: the arguments are fixed at bind time, and the
	/// returned Action takes none and runs _Action with them on each call.
	/// </summary>
	public System.Action ActionBind<P1>(System.Action<P1> _Action, P1 _P1)
	{
		return () =>
		{
			_Action(_P1);
		};
	}
	public System.Action ActionBind<P1,P2>(System.Action<P1,P2> _Action, P1 _P1,P2 _P2)
	{
		return () =>
		{
			_Action(_P1,_P2);
		};
	}
	public System.Action ActionBind<P1,P2,P3>(System.Action<P1,P2,P3> _Action, P1 _P1,P2 _P2,P3 _P3)
	{
		return () =>
		{
			_Action(_P1,_P2,_P3);
		};
	}
	public System.Action ActionBind<P1,P2,P3,P4>(System.Action<P1,P2,P3,P4> _Action, P1 _P1,P2 _P2,P3 _P3,P4 _P4)
	{
		return () =>
		{
			_Action(_P1,_P2,_P3,_P4);
		};
	}

	//-------------------Func---------------------
	void CheckArg(object _Obj, ref UseDefaultArg _ArgType)
	{
		// Any boxed UseDefaultArg, ARG_None included, becomes the selector; every other object,
		// and null, yields ARG_None so the caller treats _Obj as a literal value.
		if (_Obj is UseDefaultArg)
		{
			_ArgType = (UseDefaultArg)_Obj;
		}
		else
		{
			_ArgType = UseDefaultArg.ARG_None;
		}
	}
	/// <summary>
	/// Accepts a value only when its runtime type equals P exactly, with no conversion or subtype
	/// match: a boxed int offered for a float parameter fails, and so does a derived-class instance
	/// offered for its base class. Null passes only when default(P) is null, as for reference types
	/// and Nullable types; for a struct such as int, null fails.
	/// </summary>
	private static bool IsArgOf<P>(object _Obj)
	{
		return _Obj == null ? default(P) == null : _Obj.GetType() == typeof(P);
	}
	/// <summary>
	/// Resolves one target parameter for a single-input delegate. p1 arrives already holding new
	/// P1() and is overwritten only when the chosen value passes IsArgOf; otherwise, including for
	/// ARG_2 to ARG_4, which have no case here, it keeps that value. Example: with _Obj = ARG_1, P1
	/// = int and incoming 5, p1 becomes 5; with incoming 5L (a long) the type check fails and p1
	/// stays 0.
	/// </summary>
	void GetArg<T1,P1>(object _Obj, T1 _T1, ref P1 p1)
	{
		UseDefaultArg Type = UseDefaultArg.ARG_None;
		CheckArg(_Obj, ref Type);
		switch (Type)
		{
		case UseDefaultArg.ARG_1:
			// A null incoming argument is passed through when P1 can hold null.
			object _Obj1 = _T1 as object;
			if (IsArgOf<P1>(_Obj1))
				p1 = (P1)_Obj1;
			break;

		// No selector, so _Obj itself is the bound value, used only if IsArgOf accepts it for P1:
		// a bound 2.5 (a double) for a float parameter is dropped and the parameter stays 0.
		case UseDefaultArg.ARG_None:
			if (IsArgOf<P1>(_Obj))
				p1 = (P1)_Obj;
			break;
		}
	}
	
	/// <summary>
	/// Adapts a parameterless Func to a one-argument signature; the incoming value is ignored.
	/// </summary>
	public System.Func<T1, PR> FuncBind<T1, PR>(System.Func<PR> _Func)
	{
		return (t1) =>
		{
			return _Func();
		};
	}
	/// <summary>
	/// Example: with T1 = int, P1 = int and _Obj1 = UseDefaultArg.ARG_1, calling the result with 7
	/// runs _Func(7); with P1 = float the boxed int fails the exact type check and _Func receives
	/// 0.
	/// </summary>
	public System.Func<T1, PR> FuncBind<T1, P1, PR>(System.Func<P1, PR> _Func, object _Obj1)where P1 : new()
	{
		return (t1) =>
		{
			// new P1() runs on every invocation, so a reference-type parameter gets a fresh object
			// on each call even when GetArg then replaces it; this fallback is why each P needs
			// the new() constraint.
			P1 a1 = new P1();
			GetArg<T1, P1>(_Obj1, t1, ref a1);

			return _Func(a1);
		};
	}
	/// <summary>
	/// Each parameter is resolved on its own from its own bound object, so one selector can feed
	/// the same incoming value to several parameters: _Obj1 = _Obj2 = ARG_1 passes t1 to both when
	/// both types match.
	/// </summary>
	public System.Func<T1, PR> FuncBind<T1, P1, P2, PR>(System.Func<P1, P2, PR> _Func, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			
			return _Func(a1,a2);
		};
	}
	public System.Func<T1, PR> FuncBind<T1, P1, P2, P3, PR>(System.Func<P1, P2, P3, PR> _Func, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			GetArg<T1, P3>(_Obj3, t1, ref a3);
			
			return _Func(a1,a2,a3);
		};
	}
	/// <summary>
	/// All defaults are created first, then the GetArg calls run in parameter order; none of them
	/// reads another's result.
	/// </summary>
	public System.Func<T1, PR> FuncBind<T1, P1, P2, P3, P4, PR>(System.Func<P1, P2, P3, P4, PR> _Func, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			GetArg<T1, P3>(_Obj3, t1, ref a3);
			GetArg<T1, P4>(_Obj4, t1, ref a4);
			
			return _Func(a1,a2,a3,a4);
		};
	}

	//---------------------Action-----------------------------
	public System.Action<T1> ActionBind<T1>(System.Action _Action)
	{
		// Ignores the incoming value and runs the parameterless action.
		return (t1) =>
		{
			_Action();
		};
	}
	
	/// <summary>
	/// Resolves its parameter the same way as the one-input FuncBind, but runs the Action and
	/// returns nothing.
	/// </summary>
	public System.Action<T1> ActionBind<T1, P1>(System.Action<P1> _Action, object _Obj1)where P1 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			GetArg<T1, P1>(_Obj1, t1, ref a1);

			_Action(a1);
		};
	}
	public System.Action<T1> ActionBind<T1, P1, P2>(System.Action<P1, P2> _Action, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			
			_Action(a1, a2);
		};
	}
	public System.Action<T1> ActionBind<T1, P1, P2, P3>(System.Action<P1, P2, P3> _Action, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			GetArg<T1, P3>(_Obj3, t1, ref a3);
			
			_Action(a1,a2,a3);
		};
	}
	public System.Action<T1> ActionBind<T1, P1, P2, P3, P4>(System.Action<P1, P2, P3, P4> _Action, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, P1>(_Obj1, t1, ref a1);
			GetArg<T1, P2>(_Obj2, t1, ref a2);
			GetArg<T1, P3>(_Obj3, t1, ref a3);
			GetArg<T1, P4>(_Obj4, t1, ref a4);
			
			_Action(a1, a2, a3, a4);
		};
	}

	//-------------------Func---------------------
	void GetArg<T1,T2,P1>(object _Obj, T1 _T1, T2 _T2, ref P1 p1)
	{
		// Two-input counterpart of GetArg: ARG_1 forwards _T1 and ARG_2 forwards _T2, while ARG_3
		// and ARG_4 have no case and leave p1 at its default.
		UseDefaultArg Type = UseDefaultArg.ARG_None;
		CheckArg(_Obj, ref Type);
		switch (Type)
		{
		case UseDefaultArg.ARG_1:
			object _Obj1 = _T1 as object;
			if (IsArgOf<P1>(_Obj1))
				p1 = (P1)_Obj1;
			break;

		// The second incoming value is boxed and must have exactly P1's runtime type, as for the
		// first.
		case UseDefaultArg.ARG_2:
			object _Obj2 = _T2 as object;
			if (IsArgOf<P1>(_Obj2))
				p1 = (P1)_Obj2;
			break;

		case UseDefaultArg.ARG_None:
			if (IsArgOf<P1>(_Obj))
				p1 = (P1)_Obj;
			break;
		}
	}
	
	public System.Func<T1, T2, PR> FuncBind<T1, T2, PR>(System.Func<PR> _Func)
	{
		return (t1,t2) =>
		{
			return _Func();
		};
	}
	/// <summary>
	/// Example: with T1 = string, T2 = int, P1 = int and _Obj1 = ARG_2, calling the result with
	/// ("x", 4) runs _Func(4); _Obj1 = ARG_1 would offer a string, fail the type check and pass 0.
	/// </summary>
	public System.Func<T1, T2, PR> FuncBind<T1, T2, P1, PR>(System.Func<P1, PR> _Func, object _Obj1)where P1 : new()
	{
		return (t1, t2) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);

			return _Func(a1);
		};
	}
	public System.Func<T1, T2, PR> FuncBind<T1, T2, P1, P2, PR>(System.Func<P1, P2, PR> _Func, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1,t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			
			return _Func(a1,a2);
		};
	}
	public System.Func<T1, T2, PR> FuncBind<T1, T2, P1, P2, P3, PR>(System.Func<P1, P2, P3, PR> _Func, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1,t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			GetArg<T1, T2, P3>(_Obj3, t1, t2, ref a3);
			
			return _Func(a1,a2,a3);
		};
	}
	public System.Func<T1, T2, PR> FuncBind<T1, T2, P1, P2, P3, P4, PR>(System.Func<P1, P2, P3, P4, PR> _Func, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1,t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			GetArg<T1, T2, P3>(_Obj3, t1, t2, ref a3);
			GetArg<T1, T2, P4>(_Obj4, t1, t2, ref a4);
			
			return _Func(a1,a2,a3,a4);
		};
	}

	//---------------------Action-----------------------------
	public System.Action<T1, T2> ActionBind<T1, T2>(System.Action _Action)
	{
		// Discards both incoming arguments.
		return (t1, t2) =>
		{
			_Action();
		};
	}
	
	public System.Action<T1, T2> ActionBind<T1, T2, P1>(System.Action<P1> _Action, object _Obj1)where P1 : new()
	{
		return (t1, t2) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);

			_Action(a1);
		};
	}
	/// <summary>
	/// Bound objects may mix kinds: with _Obj1 = ARG_2 and _Obj2 a literal of exactly P2's type,
	/// the call forwards t2 and then the literal.
	/// </summary>
	public System.Action<T1, T2> ActionBind<T1, T2, P1, P2>(System.Action<P1, P2> _Action, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1, t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			
			_Action(a1, a2);
		};
	}
	public System.Action<T1, T2> ActionBind<T1, T2, P1, P2, P3>(System.Action<P1, P2, P3> _Action, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1, t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			GetArg<T1, T2, P3>(_Obj3, t1, t2, ref a3);
			
			_Action(a1,a2,a3);
		};
	}
	public System.Action<T1, T2> ActionBind<T1, T2, P1, P2, P3, P4>(System.Action<P1, P2, P3, P4> _Action, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1, t2) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, P1>(_Obj1, t1, t2, ref a1);
			GetArg<T1, T2, P2>(_Obj2, t1, t2, ref a2);
			GetArg<T1, T2, P3>(_Obj3, t1, t2, ref a3);
			GetArg<T1, T2, P4>(_Obj4, t1, t2, ref a4);
			
			_Action(a1, a2, a3, a4);
		};
	}

	//-------------------Func---------------------
	void GetArg<T1,T2,T3,P1>(object _Obj, T1 _T1, T2 _T2, T3 _T3, ref P1 p1)
	{
		// Three-input counterpart: ARG_1 to ARG_3 each forward the matching incoming value, and
		// only ARG_4 has no case and leaves p1 unchanged.
		UseDefaultArg Type = UseDefaultArg.ARG_None;
		CheckArg(_Obj, ref Type);
		switch (Type)
		{
		case UseDefaultArg.ARG_1:
			object _Obj1 = _T1 as object;
			if (IsArgOf<P1>(_Obj1))
				p1 = (P1)_Obj1;
			break;

		case UseDefaultArg.ARG_2:
			object _Obj2 = _T2 as object;
			if (IsArgOf<P1>(_Obj2))
				p1 = (P1)_Obj2;
			break;

		// Third incoming value, checked by the same exact-type rule.
		case UseDefaultArg.ARG_3:
			object _Obj3 = _T3 as object;
			if (IsArgOf<P1>(_Obj3))
				p1 = (P1)_Obj3;
			break;

		case UseDefaultArg.ARG_None:
			if (IsArgOf<P1>(_Obj))
				p1 = (P1)_Obj;
			break;
		}
	}
	
	/// <summary>
	/// Adapts a parameterless Func to three ignored inputs.
	/// </summary>
	public System.Func<T1, T2, T3, PR> FuncBind<T1, T2, T3, PR>(System.Func<PR> _Func)
	{
		return (t1, t2, t3) =>
		{
			return _Func();
		};
	}
	/// <summary>
	/// On every call, resolves the single parameter through the three-input GetArg and then returns
	/// the target's result.
	/// </summary>
	public System.Func<T1, T2, T3, PR> FuncBind<T1, T2, T3, P1, PR>(System.Func<P1, PR> _Func, object _Obj1)where P1 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);

			return _Func(a1);
		};
	}
	public System.Func<T1, T2, T3, PR> FuncBind<T1, T2, T3, P1, P2, PR>(System.Func<P1, P2, PR> _Func, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			
			return _Func(a1,a2);
		};
	}
	public System.Func<T1, T2, T3, PR> FuncBind<T1, T2, T3, P1, P2, P3, PR>(System.Func<P1, P2, P3, PR> _Func, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			GetArg<T1, T2, T3, P3>(_Obj3, t1, t2, t3, ref a3);
			
			return _Func(a1,a2,a3);
		};
	}
	public System.Func<T1, T2, T3, PR> FuncBind<T1, T2, T3, P1, P2, P3, P4, PR>(System.Func<P1, P2, P3, P4, PR> _Func, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			GetArg<T1, T2, T3, P3>(_Obj3, t1, t2, t3, ref a3);
			GetArg<T1, T2, T3, P4>(_Obj4, t1, t2, t3, ref a4);
			
			return _Func(a1,a2,a3,a4);
		};
	}

	//---------------------Action-----------------------------
	public System.Action<T1, T2, T3> ActionBind<T1, T2, T3>(System.Action _Action)
	{
		return (t1, t2, t3) =>
		{
			_Action();
		};
	}
	
	public System.Action<T1, T2, T3> ActionBind<T1, T2, T3, P1>(System.Action<P1> _Action, object _Obj1)where P1 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);

			_Action(a1);
		};
	}
	public System.Action<T1, T2, T3> ActionBind<T1, T2, T3, P1, P2>(System.Action<P1, P2> _Action, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			
			_Action(a1, a2);
		};
	}
	public System.Action<T1, T2, T3> ActionBind<T1, T2, T3, P1, P2, P3>(System.Action<P1, P2, P3> _Action, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			GetArg<T1, T2, T3, P3>(_Obj3, t1, t2, t3, ref a3);
			
			_Action(a1,a2,a3);
		};
	}
	public System.Action<T1, T2, T3> ActionBind<T1, T2, T3, P1, P2, P3, P4>(System.Action<P1, P2, P3, P4> _Action, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1, t2, t3) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, T3, P1>(_Obj1, t1, t2, t3, ref a1);
			GetArg<T1, T2, T3, P2>(_Obj2, t1, t2, t3, ref a2);
			GetArg<T1, T2, T3, P3>(_Obj3, t1, t2, t3, ref a3);
			GetArg<T1, T2, T3, P4>(_Obj4, t1, t2, t3, ref a4);
			
			_Action(a1, a2, a3, a4);
		};
	}

	//-------------------Func---------------------
	void GetArg<T1,T2,T3,T4,P1>(object _Obj, T1 _T1, T2 _T2, T3 _T3, T4 _T4, ref P1 p1)
	{
		// Four-input counterpart: every selector from ARG_1 to ARG_4 has a case here, each
		// forwarding the matching incoming argument.
		UseDefaultArg Type = UseDefaultArg.ARG_None;
		CheckArg(_Obj, ref Type);
		switch (Type)
		{
		case UseDefaultArg.ARG_1:
			object _Obj1 = _T1 as object;
			if (IsArgOf<P1>(_Obj1))
				p1 = (P1)_Obj1;
			break;

		case UseDefaultArg.ARG_2:
			object _Obj2 = _T2 as object;
			if (IsArgOf<P1>(_Obj2))
				p1 = (P1)_Obj2;
			break;

		case UseDefaultArg.ARG_3:
			object _Obj3 = _T3 as object;
			if (IsArgOf<P1>(_Obj3))
				p1 = (P1)_Obj3;
			break;

		case UseDefaultArg.ARG_4:
			object _Obj4 = _T4 as object;
			if (IsArgOf<P1>(_Obj4))
				p1 = (P1)_Obj4;
			break;

		// Literal path, the same as in the smaller overloads.
		case UseDefaultArg.ARG_None:
			if (IsArgOf<P1>(_Obj))
				p1 = (P1)_Obj;
			break;
		}
	}
	
	/// <summary>
	/// Adapts a parameterless Func to four ignored inputs.
	/// </summary>
	public System.Func<T1, T2, T3, T4, PR> FuncBind<T1, T2, T3, T4, PR>(System.Func<PR> _Func)
	{
		return (t1, t2, t3, t4) =>
		{
			return _Func();
		};
	}
	public System.Func<T1, T2, T3, T4, PR> FuncBind<T1, T2, T3, T4, P1, PR>(System.Func<P1, PR> _Func, object _Obj1)where P1 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);

			return _Func(a1);
		};
	}
	public System.Func<T1, T2, T3, T4, PR> FuncBind<T1, T2, T3, T4, P1, P2, PR>(System.Func<P1, P2, PR> _Func, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			
			return _Func(a1,a2);
		};
	}
	public System.Func<T1, T2, T3, T4, PR> FuncBind<T1, T2, T3, T4, P1, P2, P3, PR>(System.Func<P1, P2, P3, PR> _Func, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			GetArg<T1, T2, T3, T4, P3>(_Obj3, t1, t2, t3, t4, ref a3);
			
			return _Func(a1,a2,a3);
		};
	}
	/// <summary>
	/// Four incoming arguments mapped onto four target parameters, each parameter chosen on its own
	/// by its bound object.
	/// </summary>
	public System.Func<T1, T2, T3, T4, PR> FuncBind<T1, T2, T3, T4, P1, P2, P3, P4, PR>(System.Func<P1, P2, P3, P4, PR> _Func, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			GetArg<T1, T2, T3, T4, P3>(_Obj3, t1, t2, t3, t4, ref a3);
			GetArg<T1, T2, T3, T4, P4>(_Obj4, t1, t2, t3, t4, ref a4);
			
			return _Func(a1,a2,a3,a4);
		};
	}

	//---------------------Action-----------------------------
	public System.Action<T1, T2, T3, T4> ActionBind<T1, T2, T3, T4>(System.Action _Action)
	{
		return (t1, t2, t3, t4) =>
		{
			_Action();
		};
	}
	
	public System.Action<T1, T2, T3, T4> ActionBind<T1, T2, T3, T4, P1>(System.Action<P1> _Action, object _Obj1)where P1 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);

			_Action(a1);
		};
	}
	public System.Action<T1, T2, T3, T4> ActionBind<T1, T2, T3, T4, P1, P2>(System.Action<P1, P2> _Action, object _Obj1, object _Obj2)where P1 : new()where P2 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			
			_Action(a1, a2);
		};
	}
	public System.Action<T1, T2, T3, T4> ActionBind<T1, T2, T3, T4, P1, P2, P3>(System.Action<P1, P2, P3> _Action, object _Obj1, object _Obj2, object _Obj3)where P1 : new()where P2 : new()where P3 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			GetArg<T1, T2, T3, T4, P3>(_Obj3, t1, t2, t3, t4, ref a3);
			
			_Action(a1,a2,a3);
		};
	}
	/// <summary>
	/// Action form of the four-by-four mapping, with the same per-call defaults and exact-type
	/// checks.
	/// </summary>
	public System.Action<T1, T2, T3, T4> ActionBind<T1, T2, T3, T4, P1, P2, P3, P4>(System.Action<P1, P2, P3, P4> _Action, object _Obj1, object _Obj2, object _Obj3, object _Obj4)where P1 : new()where P2 : new()where P3 : new()where P4 : new()
	{
		return (t1, t2, t3, t4) =>
		{
			P1 a1 = new P1();
			P2 a2 = new P2();
			P3 a3 = new P3();
			P4 a4 = new P4();
			GetArg<T1, T2, T3, T4, P1>(_Obj1, t1, t2, t3, t4, ref a1);
			GetArg<T1, T2, T3, T4, P2>(_Obj2, t1, t2, t3, t4, ref a2);
			GetArg<T1, T2, T3, T4, P3>(_Obj3, t1, t2, t3, t4, ref a3);
			GetArg<T1, T2, T3, T4, P4>(_Obj4, t1, t2, t3, t4, ref a4);
			
			_Action(a1, a2, a3, a4);
		};
	}
}
