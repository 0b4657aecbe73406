using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine stand-in, fresh for each test: its own data folder, no objects.</summary>
public static class Engine
{
	public static void Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dir);
		Environment.SetEnvironmentVariable("UNITY_STANDIN_HTTP", null);
		Host.Reset();
	}

	/// <summary>Runs frames until the condition holds; false if it did not within the frames.</summary>
	public static bool StepUntil(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			Host.Step();
		}
		return done();
	}

	/// <summary>The key string the client encrypts with (Client.PRIVATE_KEY_STRING).</summary>
	public static string ClientKey
	{
		get { return (string)typeof(Client).GetField("PRIVATE_KEY_STRING", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}
}

/// <summary>A game object's private members, for the fields a prefab's inspector would set.</summary>
public static class Private
{
	public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static object Get(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
	public static void Set(object o, string name, object v) { o.GetType().GetField(name, Any).SetValue(o, v); }
	public static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, Any).Invoke(o, a); }
}
