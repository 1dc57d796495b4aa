using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
	/// <summary>Marks a static method that builds a scene; Index is its place in the build order (scene 0 first).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneAttribute : Attribute
	{
		public readonly string Name;
		public int Index = int.MaxValue;
		public SceneAttribute(string name) { Name = name; }
	}

	/// <summary>Marks a static method (Session, string argument) that carries out a typed command.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class CommandAttribute : Attribute
	{
		public readonly string Name;
		public CommandAttribute(string name) { Name = name; }
	}

	/// <summary>The scene registry: what each scene the code loads holds, built as its scene file would.</summary>
	public static class Scenes
	{
		static Dictionary<string, MethodInfo> builders, commands;

		internal static void Register()
		{
			if (builders == null)
			{
				var ms = typeof(Scenes).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).ToArray();
				builders = new Dictionary<string, MethodInfo>();
				foreach (var m in ms.Where(m => m.IsDefined(typeof(SceneAttribute))).OrderBy(m => m.GetCustomAttribute<SceneAttribute>().Index))
					builders[m.GetCustomAttribute<SceneAttribute>().Name] = m;
				commands = ms.Where(m => m.IsDefined(typeof(CommandAttribute))).ToDictionary(m => m.GetCustomAttribute<CommandAttribute>().Name);
			}
			Engine.BuildScenes = builders.Keys.ToList();
			Engine.Build = Build;
		}

		static bool Build(string name)
		{
			MethodInfo m;
			if (!builders.TryGetValue(name, out m))
			{
				Console.Out.WriteLine("scene \"" + name + "\" is not built yet");
				Engine.QuitRequested = true;
				return false;
			}
			m.Invoke(null, null);
			return true;
		}

		internal static bool Command(Session s, string name, string arg)
		{
			MethodInfo m;
			if (!commands.TryGetValue(name, out m)) return false;
			m.Invoke(null, new object[] { s, arg });
			return true;
		}

		// ---- helpers for the builders ----

		public static GameObject Obj(string name, Transform parent = null)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent, false);
			return g;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		/// <summary>A prefab: an asset object that only Instantiate brings to life.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			Engine.MakingAsset = true;
			try
			{
				var g = new GameObject(name);
				if (build != null) build(g);
				return g;
			}
			finally { Engine.MakingAsset = false; }
		}

		static FieldInfo Field(Type t, string name)
		{
			for (var ty = t; ty != null; ty = ty.BaseType)
			{
				var f = ty.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(t.Name, name);
		}

		/// <summary>Sets an inspector field, private ones too.</summary>
		public static T Set<T>(T target, string field, object value)
		{
			Field(target.GetType(), field).SetValue(target, value);
			return target;
		}

		public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

		/// <summary>A label, localized when an id is given (UITextLocalized looks its text up).</summary>
		public static UILabel Label(string name, Transform parent, string text = "", string locId = null)
		{
			var l = Add<UILabel>(name, parent);
			l.text = text;
			if (locId != null) l.gameObject.AddComponent<UITextLocalized>().id = locId;
			return l;
		}

		/// <summary>An NGUI button whose onClick calls target.method, as wired in the inspector.</summary>
		public static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, string locId = null)
		{
			var b = Add<UIButton>(name, parent);
			Add<BoxCollider>(name + "Collider", b.transform);
			if (locId != null) Label("Label", b.transform, "", locId);
			if (target != null) b.onClick.Add(new EventDelegate(target, method));
			return b;
		}

		static readonly Type[] assets = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Shader), typeof(AnimationClip), typeof(Mesh) };

		/// <summary>
		/// Fills every still-unset engine or plug-in reference of the component with a blank placeholder named after
		/// the field (a child object for components and transforms); objects of the project's own classes are left alone.
		/// </summary>
		public static T Fill<T>(T c) where T : Component
		{
			for (var ty = c.GetType(); ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Component); ty = ty.BaseType)
				foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
					var v = Placeholder(f.FieldType, f.Name, c.transform);
					if (v != null) f.SetValue(c, v);
				}
			return c;
		}

		static bool Outside(Type t) { var a = t.Assembly.GetName().Name; return a == "UnityEngine" || a == "Plugins"; }

		static object Placeholder(Type t, string name, Transform parent)
		{
			if (t == typeof(GameObject)) return Obj(name, parent);
			if (t == typeof(Transform)) return Obj(name, parent).transform;
			if (t.IsArray) return Outside(t.GetElementType()) ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Outside(t.GetGenericArguments()[0]) ? Activator.CreateInstance(t) : null;
			if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
			if (!Outside(t) || t.IsAbstract) return null;
			if (typeof(Component).IsAssignableFrom(t)) return Obj(name, parent).AddComponent(t);
			if (assets.Contains(t)) { var o = (UnityEngine.Object)Activator.CreateInstance(t, true); o.name = name; return o; }
			return null;
		}
	}
}
