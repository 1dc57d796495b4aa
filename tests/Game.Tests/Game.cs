using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh run of the game, as `play` starts it, in its own load context so no static state leaks between
	/// tests; Do types commands and returns what the run printed.
	/// </summary>
	public sealed class Game : IDisposable
	{
		sealed class Fresh : AssemblyLoadContext
		{
			public Fresh() : base(true) { }
			protected override Assembly Load(AssemblyName n)
			{
				var p = Path.Combine(AppContext.BaseDirectory, n.Name + ".dll");
				return (n.Name == "UnityEngine" || n.Name == "Plugins" || n.Name == "Game" || n.Name == "play") && File.Exists(p) ? LoadFromAssemblyPath(p) : null;
			}
		}

		readonly Fresh context = new Fresh();
		readonly object session;
		readonly Type sessionType;
		public readonly string Prefs;
		/// <summary>What the run printed while its first scene started.</summary>
		public readonly string StartOutput;

		/// <summary>Starts at scene 0, or at the named scene; a prefs file given again is a restart.</summary>
		public Game(string scene = null, string prefs = null)
		{
			Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
			sessionType = context.LoadFromAssemblyName(new AssemblyName("play")).GetType("Play.Session");
			StartOutput = Capture(() => {
				var s = Activator.CreateInstance(sessionType, Prefs, 1);
				sessionType.GetMethod("Start").Invoke(s, new object[] { scene });
				return s;
			}, out session);
		}

		string Capture(Func<object> f, out object result)
		{
			var old = Console.Out;
			var w = new StringWriter();
			Console.SetOut(w);
			try { result = f(); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { Console.SetOut(old); }
			return w.ToString();
		}

		public string Do(params string[] lines)
		{
			object r;
			return Capture(() => { foreach (var l in lines) sessionType.GetMethod("Do").Invoke(session, new object[] { l }); return null; }, out r);
		}

		public string Screen() { return Do("screen"); }

		/// <summary>A saved value, or null.</summary>
		public string Pref(string key)
		{
			var t = context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.PlayerPrefs");
			t.GetMethod("Save").Invoke(null, null);
			return (string)t.GetMethod("Peek").Invoke(null, new object[] { key });
		}

		/// <summary>Calls a static method of the game's own copy of a type (test-only hooks).</summary>
		public object Call(string assembly, string type, string method, params object[] args)
		{
			var t = context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type);
			return t.GetMethod(method).Invoke(null, args);
		}

		public bool Ended { get { return (bool)sessionType.GetProperty("Ended").GetValue(session); } }

		public void Dispose() { context.Unload(); }
	}
}
